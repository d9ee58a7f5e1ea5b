/*
 * Shows one local user account, with an enable or a disable button chosen from its Disabled text.
 * A click either shows an alert for a WMI login or sends an enable or disable command over the
 * shared SSH connection to the current target. The constructor keeps the model that both the
 * bindings and the click handlers read.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using quarovik.Models;

namespace quarovik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LocalUserDetailPage : ContentPage
    {
        /// <summary>
        /// If a target or user name contains any of these characters, the command is not sent.
        /// </summary>
        private static readonly char[] CommandBreakingChars = { '"', '`', ';', '|', '&', '<', '>', '\r', '\n' };

        private LocalUserModel _localUserModel;

        public LocalUserDetailPage(LocalUserModel localUserModel)
        {
            InitializeComponent();
            Title = App.loginViewModel.Target;
            NavigationPage.SetBackButtonTitle(this, "Back");
            _localUserModel = localUserModel;
            BindingContext = localUserModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            
            // Disabled is compared as text, so any value other than exactly "True" or "False"
            // leaves both buttons' visibility unchanged.
            if(_localUserModel.Disabled == "True")
            {
                this.btnenable.IsVisible = true;
            }
            else if(_localUserModel.Disabled == "False")
            {
                this.btndisable.IsVisible = true;
            }
        }

        private static bool IsSafeCommandArgument(string value)
        {
            // Null passes, and "bob;x" fails at ';'.
            return value == null || (value.IndexOfAny(CommandBreakingChars) < 0 && !value.Contains("$("));
        }

        async void OnDisableClicked(object sender, EventArgs e)
        {
            if (App.loginViewModel.isWMI)
            {
                await DisplayAlert("اخطار", "حساب غیر فعال نمی شود", "تایید");
            }
            else if (IsSafeCommandArgument(App.loginViewModel.Target) && IsSafeCommandArgument(_localUserModel.Name))
            { 
                // If either check fails, the click does nothing and shows no message.
                App.sshconnection.RunCommand("ssh "+App.loginViewModel.Target + " disable user " + _localUserModel.Name );
            }
         }

        async void OnEnableClicked(object sender, EventArgs e)
        {
            if (App.loginViewModel.isWMI)
            {
                await DisplayAlert("اخطار", "حساب غیر فعال نمی شود", "تایید");

            }
            else if (IsSafeCommandArgument(App.loginViewModel.Target) && IsSafeCommandArgument(_localUserModel.Name))
            {
                App.sshconnection.RunCommand("ssh "+App.loginViewModel.Target + " enable user " + _localUserModel.Name );

            }
        }
    }
}
