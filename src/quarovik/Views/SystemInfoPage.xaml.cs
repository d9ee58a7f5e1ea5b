/*
 * Lists system information for one chosen category, with the page titled from the login view
 * model's target. The constructor hands the category to a new view model before fetching the info
 * list, then binds the page and the list to it.
 */
using quarovik.Models;
using quarovik.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace quarovik.Views
{
    public class ListMenuItem
    {
        public string Icon { get; set; }
        public string Title { get; set; }
    }

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SystemInfoPage : ContentPage
    {
        SystemInfoViewModel viewModel;
        public SystemInfoPage(string category)
        {
            InitializeComponent();
            Title = App.loginViewModel.Target;

            viewModel = new SystemInfoViewModel();
            // The category is assigned before GetSysInfo runs, because the list is fetched right
            // after.
            viewModel.categoryChosen = category;
            viewModel.InfoModels = viewModel.GetSysInfo();
            BindingContext = viewModel;
            NavigationPage.SetBackButtonTitle(this, "Volver");
            ListaSysInfo.ItemsSource = viewModel.InfoModels;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // A new model that is not in the list replaces the selection, so no row from an
            // earlier visit stays highlighted.
            ListaSysInfo.SelectedItem = new SystemInfoModel();
        }
    }
}
