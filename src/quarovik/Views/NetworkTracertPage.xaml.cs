using App.Jobs;
using DiskUsage2;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace quarovik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NetworkTracertPage : ContentPage
    {
        TracertViewModel viewModel;
        public NetworkTracertPage(string category, string hostaddress)
        {

            InitializeComponent();
            // The title shows the currently managed server.
            Title = App.loginViewModel.Target;
            viewModel = new TracertViewModel();
            // The hostaddress argument goes to the load; category is not used here.
            viewModel.TraceRoute(hostaddress);
            BindingContext = viewModel;

            NavigationPage.SetBackButtonTitle(this, "Back");
            // Assigning ItemsSource directly replaces the XAML binding, so the list shows this
            // view model's Hops collection regardless of later BindingContext changes.
            hopList.ItemsSource = viewModel.Hops;

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            this.hopList.SelectedItem = new JobStatus();
        }
    }
}
