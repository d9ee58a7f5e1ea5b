/*
 * Builds a page that probes one network address. The constructor creates a command view model,
 * starts the probe with the given address and binds the page to that model, so results reach the
 * view through bindings.
 */
using RemoteCommands;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace quarovik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NetworkPingPage : ContentPage
    {
        CommandViewModel pingService;

        public NetworkPingPage(string category, string address)
        {
            InitializeComponent();

            // The page title comes from the Target of the app-wide login view model.
            Title = App.loginViewModel.Target;

            pingService = new CommandViewModel();
            pingService.ProbeAddressAsync(address);

            BindingContext = pingService;
            NavigationPage.SetBackButtonTitle(this, NetworkToolsListPage.GetString("100081"));
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
