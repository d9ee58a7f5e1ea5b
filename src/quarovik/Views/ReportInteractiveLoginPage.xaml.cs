/*
 * Lists logons: the constructor has a new view model query them by the message argument, then
 * binds the page and its list to it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ViewModels;

namespace quarovik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportInteractiveLoginPage : ContentPage
    {
        LoginHistoryViewModel viewModel;
        public ReportInteractiveLoginPage (string category,string message)
		{
			InitializeComponent ();
                Title = App.loginViewModel.Target;
			viewModel = new LoginHistoryViewModel();
                viewModel.QueryLogons(message);
                BindingContext = viewModel;
                // An empty title leaves pages pushed above this one with a bare back arrow.
                NavigationPage.SetBackButtonTitle(this, "");
                myList.ItemsSource = viewModel.Logons;
		}
    }
}
