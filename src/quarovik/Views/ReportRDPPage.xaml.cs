using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using SshEventMonitor;

namespace quarovik.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ReportRDPPage : ContentPage
	{
        RemoteDesktopEventsViewModel viewModel;

        public ReportRDPPage(string category ,string message)
		{
			InitializeComponent ();
			Title = App.loginViewModel.Target;
			viewModel = new RemoteDesktopEventsViewModel();
			// Runs before BindingContext is set; category is never used.
			viewModel.QueryEvents(message);

			BindingContext = viewModel;
			NavigationPage.SetBackButtonTitle(this, "");
			// The list gets its items in code and in XAML through the Events binding; both
			// point at the same view model collection.
			ListView.ItemsSource = viewModel.Events;
		}
	}
}
