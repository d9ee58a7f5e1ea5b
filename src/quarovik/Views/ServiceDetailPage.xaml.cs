/*
 * Shows one service's details for the logged-in target and lets the user change its startup type.
 * The constructor builds a ServiceViewModel, loads its attributes, binds it, hides Start or Stop,
 * and fills the picker without firing its handler. A picker change passes a character check, then
 * runs an sc.exe or Set-Service command through App.sshconnection, chosen by
 * App.loginViewModel.isWMI.
 */
using System;
using System.Collections.Generic;
using Microcharts;
using SkiaSharp;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ServiceManagement;

namespace quarovik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServiceDetailPage : ContentPage
    {
        ServiceViewModel viewModel;

        public ServiceDetailPage(string serviceName)
        {
            InitializeComponent();


            Title = App.loginViewModel.Target;
            viewModel = new ServiceViewModel();
            viewModel.SetServiceName(serviceName);

            NavigationPage.SetBackButtonTitle(this, "GoBack");
            // Runs before binding and before IsRunning and GetServiceState are read below.
            viewModel.LoadAttributes();



            BindingContext = viewModel;

            // Only one of Start or Stop is shown, chosen by IsRunning.
            if (!viewModel.IsRunning)
                btnStop.IsVisible = false;
            else
                btnStart.IsVisible = false;

            List<string> startupTypes = new List<string>();
            startupTypes.Add("disabled");
            startupTypes.Add("automatic");
            startupTypes.Add("manual");

            pkStartupType.ItemsSource = startupTypes;

            // The view model's "auto" becomes "automatic" so it matches a picker item; other
            // states pass unchanged.
            String item = viewModel.GetServiceState();
            if (viewModel.GetServiceState() == "auto")
                item = "automatic";
            
                // The handler is detached while the initial value is set, so opening the page runs
                // no remote command.
                pkStartupType.SelectedIndexChanged -= PkStartupType_SelectedIndexChanged;
                pkStartupType.SelectedItem = item;
            pkStartupType.SelectedIndexChanged += PkStartupType_SelectedIndexChanged;



        }

        /// <summary>
        /// True for null or for text without any listed character, e.g. "svc" passes and "a;b"
        /// fails.
        /// </summary>
        private static bool IsSafeArgument(string value)
        {
            return value == null || value.IndexOfAny(new[] { '"', '\'', ';', '&', '|', '`', '$', '<', '>', '\r', '\n' }) < 0;
        }

        private void PkStartupType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (pkStartupType.SelectedItem.ToString() == viewModel.GetServiceState())
                return;

            // If either check fails, the change is dropped without any message.
            if (!IsSafeArgument(App.loginViewModel.Target) || !IsSafeArgument(viewModel.GetServiceName()))
                return;

            if (App.loginViewModel.isWMI)
            {
                // sc.exe names the automatic and manual start types auto and demand.
                App.sshconnection.RunCommand("sc.exe '\\\\" + Services.DL.EscapeSingleQuotes(App.loginViewModel.Target) + "' config " + viewModel.GetServiceName() + " start= " + pkStartupType.SelectedItem.ToString().Replace("automatic", "auto").Replace("manual", "demand"));
                return;
            }

            // E.g. "manual" for service svc on host gives: Set-Service -ComputerName 'host' -Name
            // svc -StartupType manual.
            App.sshconnection.RunCommand("Set-Service -ComputerName '" + Services.DL.EscapeSingleQuotes(App.loginViewModel.Target) + "' -Name " + viewModel.GetServiceName() + " -StartupType " + pkStartupType.SelectedItem.ToString());
        }
    }
}
