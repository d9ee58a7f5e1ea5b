/*
 * Lists app and system info entries and opens a detail page for the tapped one. The constructor
 * loads entries into a view model and binds it. OnAppearing clears the selection so a row can be
 * tapped again after returning, and that clearing raises a null selection which OnItemSelected
 * skips.
 */
namespace quarovik.Views
{
    using Xamarin.Forms;
    
    using Xamarin.Forms.PlatformConfiguration;
    
    using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
    
    using Xamarin.Forms.Xaml;
    using quarovik.Models;
    using AppSystemInfo;
    [Xamarin.Forms.Xaml.XamlCompilationAttribute(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class AppSysInfPage : ContentPage
    {
        private AppSystemInfoViewModel _model;
        
        public AppSysInfPage(string category)
        {
            this.InitializeComponent();
            this.Title = App.loginViewModel.Target;
            this._model = new AppSystemInfoViewModel();
            // Entries are assigned before BindingContext is set, so the list binds to
            // already-loaded data.
            this._model.InfoModels = this._model.LoadAppInfo();
            this.BindingContext = this._model;
            NavigationPage.SetBackButtonTitle(this, "Back");
        }
        
        protected override void OnAppearing()
        {
            base.OnAppearing();
            this.listview.SelectedItem = null;
        }
        
        private void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null)
            {
                return;
            }
            AppSysInfModel p = (AppSysInfModel)e.SelectedItem;
            // The push goes through the application's main page navigation rather than this
            // page's, and is not awaited.
            Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new AppSysInfDetailPage(p));
        }
    }
}
