using App.Jobs;
using DiskUsage2;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace quarovik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NetworkTracertPage : ContentPage
    {
        DiskUsageViewModel viewModel;
        public NetworkTracertPage(string category, string hostaddress)
        {

            InitializeComponent();
            // The title shows the currently managed server.
            Title = App.loginViewModel.Target;
            viewModel = new DiskUsageViewModel();
            // The hostaddress argument goes to the load; category is not used here.
            viewModel.LoadFilesystems(hostaddress);
            BindingContext = viewModel;

            NavigationPage.SetBackButtonTitle(this, "Back");
            // Assigning ItemsSource directly replaces the XAML binding, so the list shows this
            // view model's Filesystems collection regardless of later BindingContext changes.
            MyListView.ItemsSource = viewModel.Filesystems;

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            this.MyListView.SelectedItem = new JobStatus();
        }
    }
}
