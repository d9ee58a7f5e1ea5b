/*
 * Shows system information: it loads the info into a view model, binds the page to it, and titles
 * the page with the login view model's target.
 */
using SystemInfo;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace quarovik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OSDetailPage : ContentPage
    {
        private readonly OSDetailViewModel _viewModel = new OSDetailViewModel();
        public OSDetailPage()
        {
            InitializeComponent();
            Title = App.loginViewModel.Target;
            // The info is loaded before BindingContext is set, so the bindings read filled data
            // when the context is assigned.
            _viewModel.InfoModels = _viewModel.LoadSystemInfo();
            BindingContext = _viewModel;
            NavigationPage.SetBackButtonTitle(this, "Hardware Inventory");
        }
    }
}
