/*
 * Code-behind for the login screen. It binds a LoginViewModel and keeps the remember-me checkbox
 * in sync with it. On login it shows a loading overlay and runs the view model's submit on the
 * main thread, then makes a TargetPage the root page if App.loginViewModel is set.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using quarovik.ViewModels;
using quarovik.Views.SettingsPages;

namespace quarovik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        private LoginViewModel viewModel;
        public LoginPage()
        {
            viewModel = new LoginViewModel();
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            BindingContext = viewModel;
            
            // The handler is detached while IsChecked is seeded from the view model, so that first
            // assignment does not write back to RememberMe. It is reattached so later user changes
            // reach the view model.
            CheckRememberMe.CheckedChanged -= CheckBox_CheckedChanged;
            CheckRememberMe.IsChecked = viewModel.RememberMe;
            CheckRememberMe.CheckedChanged += CheckBox_CheckedChanged;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Drives the "session has ended" notice through the SessionEnded binding.
            viewModel.SessionEnded = App.sessionEnded;
        }

        private async void Login_OnClicked(object sender, EventArgs e)
        {
            using (var submitLoadingIndicator = UserDialogs.Instance.Loading("Submitting Query...",null,null,true,null))
            {
                // Yields briefly so the loading overlay can appear before the submit runs on the
                // main thread.
                await Task.Delay(100);
                await Device.InvokeOnMainThreadAsync(LoginAsync);

                // Success is judged by App.loginViewModel being non-null rather than by a return
                // value. Replacing MainPage drops the login page from navigation and clears the
                // session-ended flag.
                if(App.loginViewModel != null)
                {
                    Application.Current.MainPage = new NavigationPage(new TargetPage());
                    App.sessionEnded = false;
                }
            }
            
        }

        private async Task LoginAsync()
        {
            viewModel.OnSubmit();
        }

        private void Settings_Navigated(object sender, EventArgs e)
        {
            Navigation.PushAsync(new Settings());
        }

        private void HelpImg_Navigated(object sender, EventArgs e)
        {
            Navigation.PushAsync(new WebPages("https://quarovik.net/session_recording"));
        }

        void OnRememberMeTapped(object sender, EventArgs e)
        {
            // Setting IsChecked raises CheckedChanged, so tapping the label also updates
            // RememberMe.
            CheckRememberMe.IsChecked = !CheckRememberMe.IsChecked;
        }

        private void CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            viewModel.RememberMe = CheckRememberMe.IsChecked;
        }

        private void viewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {

        }
    }
}
