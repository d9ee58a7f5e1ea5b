/*
 * Builds a page that checks one port on a host. It creates a port-check view model, starts the
 * probe with the given host and port, then binds the page to that model.
 */
using FilesystemViews;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace quarovik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NetworkPortCheckPage : ContentPage
    {
        PortCheckViewModel portService;

        public NetworkPortCheckPage(string category, string hostaddress, string port)
        {
            InitializeComponent();

            Title = App.loginViewModel.Target;

            portService = new PortCheckViewModel();
            portService.ProbePort(hostaddress, port);

            BindingContext = portService;
            // The back button label is looked up by key through NetworkToolsListPage, the same
            // lookup the ping page uses.
            NavigationPage.SetBackButtonTitle(this, NetworkToolsListPage.GetString("100081"));
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
