/*
 * Holds app-wide static session state and drives the switch between the login page and the main
 * page. The constructor shows a loading page, then OnStart waits for the purchase check and picks
 * a page by whether the shared SSH client is connected. Login builds and connects a client from
 * the stored login view model, and Logout tears it down and clears that state. OnResume uses those
 * two to reconnect or reset. The WMI flag is cached in a static field and kept in SecureStorage
 * under "wmi".
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using quarovik.ViewModels;
using quarovik.Views;
using Renci.SshNet;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
[assembly: InternalsVisibleTo("quarovik.Android")]
[assembly: InternalsVisibleTo("quarovik.iOS")]
namespace quarovik
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        /// <summary>
        /// Counts as logged in only when non-null and connected; Logout disposes it and sets it
        /// back to null.
        /// </summary>
        public static SshClient sshconnection;
        /// <summary>
        /// Supplies host and credentials to Login; OnResume treats null as logged out and calls
        /// Logout.
        /// </summary>
        public static LoginViewModel loginViewModel;
        public static bool sessionEnded;
        public static int numOfTargets = 1;
        public static string isPurchased = "";
        public static bool demoVersion = false;
        /// <summary>
        /// Cache behind WMI, reread from SecureStorage on every get.
        /// </summary>
        static bool _WMI;
        public static string isPurchasedComplete = "";
        // The target page's list: its storage key is a hidden string that SecureStorage refuses, so
        // SaveTargets/LoadTargets keep nothing and the list lasts only while the app runs.
        internal TargetStorage.TargetStore targets = new TargetStorage.TargetStore();
        public App()
        {
            InitializeComponent();

            Device.SetFlags(new string[] { "FastRenderers_Experimental", "MaterialConfiguration_Experimental" });

            VersionTracking.Track();

            MainPage = new LoadingPage();
        }

        /// <summary>
        /// The loading page stays until the purchase check completes, and only then is the login or
        /// main page chosen.
        /// </summary>
        protected async override void OnStart()
        {
            await Helper.InAppPurchase.CheckPurchase();

            if (!quarovik.App.IsUserLoggedIn())
            {
                MainPage = new NavigationPage(new LoginPage());
            }
            else
            {
                MainPage = new MainPage();
            }
            sessionEnded = false;
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
            if (!IsUserLoggedIn() && loginViewModel != null)
            {
                Login();
            }
            // Without credentials, resuming always resets the session and shows the login page.
            if (loginViewModel == null)
            {
                Logout();
            }
        }
        public static void Logout()
        {
            if (sshconnection != null)
            {
                if (sshconnection.IsConnected)
                {
                    sshconnection.Disconnect();
                }
                sshconnection.Dispose();
                sshconnection = null;
            }            
            sessionEnded = true;
            loginViewModel = null;            
            demoVersion = false;
            Current.MainPage = new NavigationPage(new LoginPage());
        }        
        public static bool IsUserLoggedIn()
        {
            bool islogged = false;
            if (sshconnection != null)
            {
                if (sshconnection.IsConnected)
                {
                    islogged = true;
                }
            }
            return islogged;
        }
        public static async void Login()
        {
            try
            {
                if (loginViewModel != null)
                {
                    using (var progressDialog = Acr.UserDialogs.UserDialogs.Instance.Loading("In progress...", null, null, true))
                    {
                        // Yields so the loading dialog can appear before the blocking Connect
                        // call.
                        await Task.Delay(100);
                        // Password authentication with a 60-second connection timeout.
                        var connInfo = new ConnectionInfo(loginViewModel.Host, loginViewModel.Username, new PasswordAuthenticationMethod(loginViewModel.Username, loginViewModel.Password)) { Timeout = TimeSpan.FromSeconds(60) };
                        var client = new SshClient(connInfo);

                        // Set the interval to 25 seconds
                        client.KeepAliveInterval = new TimeSpan(0, 0, 25);
                        try
                        {
                            client.Connect();
                        }
                        catch
                        {
                            // The failed client is disposed and the exception rethrown to the
                            // outer alert, leaving sshconnection unchanged.
                            client.Dispose();
                            throw;
                        }

                        // Reached only after Connect succeeds, so the shared client is always
                        // connected when first stored.
                        App.sshconnection = client;
                    }
                }
            }
            catch (Exception ex)
            {
                await Current.MainPage.DisplayAlert("Error", $@"Check Connection, and try again.", "Ok");
            }
        }
        
        public static async Task GetWMI()
        {
            // ConfigureAwait(false) lets the getter's blocking Wait finish without needing the
            // caller's context.
            string wmi = await SecureStorage.GetAsync("wmi").ConfigureAwait(false);
            // A missing key leaves the cache unchanged, and an empty value means false. Other text
            // goes to Convert.ToBoolean, which throws unless it reads as true or false.
            if (wmi != null)
            {
                if (wmi == string.Empty)
                {
                    _WMI = false;
                }
                else
                {
                    _WMI = Convert.ToBoolean(wmi);
                }
            }
        }
        public static bool WMI
        {
            get
            {
                try
                {
                    // Any read or parse failure is swallowed, and the last cached value is
                    // returned.
                    GetWMI().Wait();
                }
                catch { }

                return _WMI;
            }
            set
            {
                _WMI = value;
                try
                {
                    // Not awaited, so the cache changes at once. Setting true stores "True", which
                    // the getter parses back to true.
                    SecureStorage.SetAsync("wmi", _WMI.ToString());
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
