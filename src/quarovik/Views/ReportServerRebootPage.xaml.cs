using FilesystemMonitor;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Diagnostics;

namespace quarovik.Views
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class ReportServerRebootPage : ContentPage
    {
        ServerRebootViewModel viewModel;
        /// <summary>
        /// category is accepted but never read; only message reaches the view model, passed
        /// through as the string it arrived as.
        /// </summary>
        public ReportServerRebootPage(string category, string message)
        {
            InitializeComponent();
            Title = App.loginViewModel.Target;
            viewModel = new ServerRebootViewModel();
            viewModel.ForceReboot(message);
            BindingContext = viewModel;
            // An empty back title keeps the next page's back button from showing this server name.
            NavigationPage.SetBackButtonTitle(this, "");
            ItemsList.ItemsSource = viewModel.RebootEvents;
        }
    }
}
