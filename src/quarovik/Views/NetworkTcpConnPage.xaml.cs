/*
 * Shows a list of network connections: the constructor builds a ConnectionsViewModel, refreshes it
 * and binds both the page and connectionList to it, and each appearance resets the list's
 * selection.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using App.Network.Connections;
using NetworkConnections;
using System.Runtime;
using System.Diagnostics.Contracts;

namespace quarovik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NetworkTcpConnPage : ContentPage
    {
        ConnectionsViewModel viewModel;

        public NetworkTcpConnPage(string category)
        {
            InitializeComponent();

            Title = App.loginViewModel.Target;
            viewModel = new ConnectionsViewModel();
            viewModel.RefreshConnections();
            BindingContext = viewModel;

            NavigationPage.SetBackButtonTitle(this, "Back");

            // The list reads the view model's Connections collection directly, on top of the
            // page-wide BindingContext.
            connectionList.ItemsSource = viewModel.Connections;

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Each time the page appears, the selected item is replaced with a new
            // NetworkConnection.
            connectionList.SelectedItem = new NetworkConnection();
        }
    }
}
