/*
 * Lists local users loaded through LocalUserCollector and bound as the page's context, then opens
 * a detail page for a tapped user and clears the selection on return.
 */
using SystemInfo.Users;
using quarovik.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace quarovik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LocalUserPage : ContentPage
    {
        LocalUserCollector viewModel;

        public LocalUserPage(string category)
        {
            InitializeComponent();

            Title = App.loginViewModel.Target;

            viewModel = new LocalUserCollector();
            viewModel.InfoModels = viewModel.LoadUsers();
            BindingContext = viewModel;

            NavigationPage.SetBackButtonTitle(this, "戻る");
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Clearing the selection lets the same row be tapped again after coming back from the
            // detail page.
            MyListView.SelectedItem = null;
        }

        private void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection in OnAppearing raises this handler with a null item, which
            // must not navigate.
            if (e.SelectedItem == null) return;

            LocalUserModel model = (LocalUserModel)e.SelectedItem;

            Application.Current.MainPage.Navigation.PushAsync(new LocalUserDetailPage(model));
        }

    }
}
