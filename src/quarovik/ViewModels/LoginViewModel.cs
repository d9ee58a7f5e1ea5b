/*
 * Backs a login form whose text, date and flag values persist through the platform's SecureStorage
 * under fixed keys. Most persisted getters block on an async loader that refreshes the backing
 * field from storage. Their setters update the field, start a storage write without awaiting it,
 * and raise PropertyChanged. SubmitCommand runs OnSubmit, which connects an SSH.NET client with
 * password authentication and keeps it on App. It then runs two remote commands and parses their
 * text output into the gateway name, display name and version checks, turning any exception into
 * an alert dialog.
 */
namespace quarovik.ViewModels
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Acr.UserDialogs;
    using Renci.SshNet;
    using Xamarin.Essentials;
    using Xamarin.Forms;

    /// <summary>
    /// OnSubmit stores the instance in App.loginViewModel only after every check passes.
    /// </summary>
    public class LoginViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Event Handler for Property Changed event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        #region Properties

        /// <summary>
        /// The connection details to the host.
        /// </summary>
        public string Target { get; set; }

        /// <summary>
        /// Connection time as text with two decimals in the current culture, e.g. 1.234 s elapsed
        /// becomes "1.23 secs".
        /// </summary>
        public string Time;

        /// <summary>
        /// The username for the next connection.
        /// </summary>
        private string user;

        /// <summary>
        /// Each read reloads the field from the "userName" key. When the key is absent the loader
        /// sets an empty string, so the getter never returns null because of a missing key.
        /// </summary>
        public string Username
        {
            get
            {
                try
                {
                    // Wait wraps any loader exception in an AggregateException; it is swallowed
                    // here and the last cached value is returned.
                    GetDatauserName().Wait();
                }
                catch (Exception e)
                {
                }

                return this.user;
            }

            set
            {
                this.user = value;
                try
                {
                    // The write is started but not awaited, so the setter returns before storage
                    // is updated. Only exceptions thrown while starting the call reach this catch.
                    SecureStorage.SetAsync("userName", this.user);
                }
                catch (Exception e)
                {
                }

                this.PropertyChanged(this, new PropertyChangedEventArgs("Username"));
            }
        }

        /// <summary>
        /// The password for the next connection.
        /// </summary>
        private string password;

        /// <summary>
        /// Persisted under "password" only while RememberMe is true; otherwise the value lives just
        /// in the field.
        /// </summary>
        public string Password
        {
            get
            {
                try
                {
                    // Reading RememberMe runs its own storage lookup, so one Password read may do
                    // two lookups.
                    if (this.RememberMe)
                    {
                        this.GetDatapassWord().Wait();
                    }
                }
                catch
                {
                }

                return this.password;
            }

            set
            {
                this.password = value;
                try
                {
                    if (RememberMe)
                    {
                        // With RememberMe false the field changes but any previously stored
                        // password stays in storage.
                        SecureStorage.SetAsync("password", this.password);
                    }
                }

                catch (Exception e)
                {
                }
                this.PropertyChanged(this, new PropertyChangedEventArgs("Password"));
            }
        }

        /// <summary>
        /// The host for the next connection.
        /// </summary>
        private string host;

        /// <summary>
        /// Same read-through pattern under the "host" key; OnSubmit lowercases this value before
        /// connecting.
        /// </summary>
        public string Host
        {
            get
            {
                try
                {
                    this.GetHost().Wait();
                }
                catch
                {
                }

                return this.host;
            }

            set
            {
                this.host = value;
                try
                {
                    SecureStorage.SetAsync("host", this.host);
                }

                catch (Exception e)
                {
                }
                this.PropertyChanged(this, new PropertyChangedEventArgs("Host"));
            }
        }


        private string gatewayName;

        /// <summary>
        /// OnSubmit compares this persisted name with the one the remote host reports to decide
        /// newGW.
        /// </summary>
        public string GatewayName
        {
            get
            {
                try
                {
                    this.GetGatewayName().Wait();
                }
                catch
                {
                }

                return this.gatewayName;
            }

            set
            {
                this.gatewayName = value;
                try
                {
                    SecureStorage.SetAsync("gatewayName", this.gatewayName);
                }

                catch (Exception e)
                {
                }

                this.PropertyChanged(this, new PropertyChangedEventArgs("GatewayName"));
            }
        }



        private DateTime gwFirstLogin;

        /// <summary>
        /// Stored as text. When the key is absent the loader sets one year before now, so a fresh
        /// install reads as an old first login.
        /// </summary>
        public DateTime GWFirstLogin
        {
            get
            {
                try
                {
                    this.GetGWFirstLogin().Wait();
                }
                catch
                {
                }

                return this.gwFirstLogin;
            }

            set
            {
                this.gwFirstLogin = value;

                try
                {
                    // ToString uses the current culture, which is the culture DateTime.Parse uses
                    // when GetGWFirstLogin reads the value back.
                    SecureStorage.SetAsync("gwFirstLogin", this.gwFirstLogin.ToString());
                }

                catch (Exception e)
                {
                }

                this.PropertyChanged(this, new PropertyChangedEventArgs("GWFirstLogin"));

            }
        }

        /// <summary>
        /// Unlike the other loaders it leaves the field untouched when the key is absent, so the
        /// flag starts false. bool.Parse accepts the "True"/"False" text the setter writes.
        /// </summary>
        public async Task getRememberMe()
        {
            string token = await SecureStorage.GetAsync("rememberMe").ConfigureAwait(false);
            if (token != null)
            {
                this.rememberMe = bool.Parse(token);
            }
        }

        private bool rememberMe;
        public bool RememberMe
        {
            get
            {
                try
                {
                    this.getRememberMe().Wait();
                }
                catch (Exception e)
                {
                }
                return this.rememberMe;
            }

            set
            {
                this.rememberMe = value;
                try
                {
                    SecureStorage.SetAsync("rememberMe", this.rememberMe.ToString());
                    // Turning the flag on saves the in-memory password at once, so a password
                    // typed before the box was ticked is persisted too.
                    if (this.rememberMe)
                    {
                        SecureStorage.SetAsync("password", this.password);
                    }
                }

                catch (Exception e)
                {
                }
                this.PropertyChanged(this, new PropertyChangedEventArgs("RememberMe"));
            }
        }

        private bool sessionEnded;
        /// <summary>
        /// Not persisted; changes are still announced to bindings.
        /// </summary>
        public bool SessionEnded
        {
            get
            {
                return this.sessionEnded;
            }

            set
            {
                this.sessionEnded = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs("SessionEnded"));
            }
        }

        private bool wmiDetected;
        /// <summary>
        /// Raises no change notification; OnSubmit copies App.WMI into it on a successful login.
        /// </summary>
        public bool isWMI
        {
            get
            {
                return this.wmiDetected;
            }

            set
            {
                this.wmiDetected = value;
            }
        }



        public bool isDC { get; set; }

        private bool newGateway;

        /// <summary>
        /// True when the reported gateway name differs, ignoring case, from the stored one.
        /// </summary>
        public bool newGW
        {
            get
            {
                return this.newGateway;
            }

            set
            {
                this.newGateway = value;
            }
        }

        private string userDisplayName;

        /// <summary>
        /// Filled from the second line of the first remote command's output.
        /// </summary>
        public string displayUserName
        {
            get
            {
                return this.userDisplayName;
            }

            set
            {
                this.userDisplayName = value;
            }
        }

        private string hostFingerPrint;

        /// <summary>
        /// Set by OnHostKeyReceived during Connect to the key name, a space and the hyphenated hex
        /// fingerprint.
        /// </summary>
        public string sshFingerPrint
        {
            get
            {
                return this.hostFingerPrint;
            }

            set
            {
                this.hostFingerPrint = value;
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Gets the command for ssh connection.
        /// </summary>
        public ICommand SubmitCommand
        {
            get;
            protected set;
        }

        #endregion



        /// <summary>
        /// Initializes a new instance of the <see cref="LoginViewModel"/> class.
        /// </summary>
        public LoginViewModel()
        {
            // Command does not await OnSubmit, so errors must be handled inside it, as its outer
            // try does.
            this.SubmitCommand = new Command(this.OnSubmit);
        }





        /// <summary>
        /// ConfigureAwait(false) stops the continuation from being posted back to the caller's
        /// context, which matters because the getters block on this task with Wait.
        /// </summary>
        public async Task GetDatauserName()
        {
            string token = await SecureStorage.GetAsync("userName").ConfigureAwait(false);
            if (token != null)
            {
                this.user = token;
            }

            else
            {
                this.user = "";
            }
        }






        /// <summary>
        /// Missing "host" key yields an empty string.
        /// </summary>
        public async Task GetHost()
        {
            string token = await SecureStorage.GetAsync("host").ConfigureAwait(false);
            if (token != null)
            {
                this.host = token;
            }

            else
            {
                this.host = "";
            }
        }






        /// <summary>
        /// Called from the Password getter only while RememberMe is true.
        /// </summary>
        public async Task GetDatapassWord()
        {
            string token = await SecureStorage.GetAsync("password").ConfigureAwait(false);
            if (token != null)
            {
                this.password = token;
            }

            else
            {
                this.password = "";
            }
        }



        /// <summary>
        /// Missing key yields an empty name, which always differs from a non-empty reported name
        /// and so marks the gateway as new.
        /// </summary>
        public async Task GetGatewayName()
        {
            string token = await SecureStorage.GetAsync("gatewayName").ConfigureAwait(false);
            if (token != null)
            {
                this.gatewayName = token;
            }

            else
            {
                this.gatewayName = "";
            }
        }


        public async Task GetGWFirstLogin()
        {
            string token = await SecureStorage.GetAsync("gwFirstLogin").ConfigureAwait(false);
            if (token != null)
            {
                // A stored value that does not parse throws here; the GWFirstLogin getter swallows
                // it and keeps the previous field value.
                this.gwFirstLogin = DateTime.Parse(token);
            }

            else
            {
                this.gwFirstLogin = DateTime.Now.AddYears(-1);
            }
        }





        /// <summary>
        /// Method for OnNext command.
        /// </summary>
        public async void OnSubmit()
        {
            // Covers connecting and all parsing; every exception ends in one of the alerts in the
            // catch below.
            try
            {
                // Takes user entered strings and converts them to local variables
                var host = this.Host.ToLower();
                // Getter reads go to storage, so these locals hold the persisted values.
                var user = this.Username;
                var pass = this.Password;
                // Self-assignment runs the setter, saving the password when RememberMe is on and
                // notifying bindings.
                this.Password = this.Password;



                // Creates new SSH Client connection details in client object.
                SshClient sshclient = new SshClient(
                    new ConnectionInfo(
                        host,
                        user,
                        new AuthenticationMethod[]
                        {
                                // Password based Authentication
                                new PasswordAuthenticationMethod(
                                    user,
                                    pass),
                        })
                    {
                        // The 60-second timeout matches the exact "60000 milliseconds" message
                        // tested in the catch below.
                        Timeout = TimeSpan.FromSeconds(60),
                    });
                // Stopwatch object, used to calculate time to attempt connection.
                Stopwatch tmr = new Stopwatch();
                // Subscribed before Connect so the fingerprint is captured during the handshake.
                sshclient.HostKeyReceived += this.OnHostKeyReceived;
                tmr.Start();

                // Creates attempt to connect to ip
                sshclient.KeepAliveInterval = new TimeSpan(0, 0, 25);
                // On failure the new client is disposed and the exception rethrown, so
                // App.sshconnection keeps its previous client.
                try
                {
                    sshclient.Connect();
                }
                catch
                {
                    sshclient.Dispose();
                    throw;
                }

                // The previous shared connection is disposed only once the new one has connected.
                App.sshconnection?.Dispose();
                App.sshconnection = sshclient;
                tmr.Stop();

                // update public string to display connection time.
                this.Time = tmr.Elapsed.TotalSeconds.ToString($"N2") + " secs";
                // Timer is reset and restarted to measure the first remote command separately from
                // the connect.
                tmr.Reset();
                tmr.Start();

                // reach out to connection to grab gateway name.  Parse returns to assign to local variable and then public string.
                SshCommand sshCmd = App.sshconnection.RunCommand(@"oi32; oi64; oi | findstr /i /d /s gateway | findstr /i /l /c:SSIGW | Choice /C:46 /m ""The system detected WMI Object.""");
                tmr.Stop();
                Console.WriteLine(@"returns information extract time:" + tmr.Elapsed.TotalSeconds.ToString());
                string[] lines = sshCmd.Result.Trim(new char[] { '\r', '\n' }).Split('\n');
                // Trimming again drops the '\r' left at the end of each line by CRLF output.
                string gatewayName = lines[0].Trim(new char[] { '\r', '\n' });
                string displayName = lines[1].Trim(new char[] { '\r', '\n' });
                string osVersion = lines[2].Trim(new char[] { '\r', '\n' });
                string wmiCheck = lines[3].Trim(new char[] { '\r', '\n' }); ;
                // Cleared first so a leftover true from an earlier submit cannot carry over.
                this.newGW = false;

                // Compared case-insensitively against the stored name, e.g. stored "GW01" and
                // reported "gw01" do not count as new.
                if (this.GatewayName.ToLower() != gatewayName.ToLower())
                {
                    this.newGW = true;
                }

                // Persists the reported name before the second check, which may clear it again.
                this.GatewayName = gatewayName;

                // Check to confirm if demo versions on sshmyaccount instance
                if (host.ToLower().EndsWith(@"e")) { App.demoVersion = true; }

                // check for PR prod gateway.
                string safeGatewayName = this.gatewayName.Replace("\"", string.Empty);
                // Timer restarted to measure the second remote command.
                tmr.Reset();
                tmr.Start();
                // Double quotes are removed from the name before it is interpolated inside the
                // quoted argument.
                SshCommand tstSsh = App.sshconnection.RunCommand($@"(get-itemproperty ""HKLM:\System\CurrentControlSet\Control\Session Manager\Environment"").ProcessorVendor | Choice /C:74 /m ""{safeGatewayName}"" ");
                tmr.Stop();
                Console.WriteLine(@"returns smartcard env variable check time:" + tmr.Elapsed.TotalSeconds.ToString());
                // A trimmed result of exactly "0" rejects the gateway and skips every later step.
                if (tstSsh.Result.Trim(new char[] { '\r', '\n' }) == @"0")
                {
                    // Clearing the name also clears its stored copy, so the next login treats the
                    // gateway as new.
                    this.GatewayName = "";
                    await Application.Current.MainPage.DisplayAlert("Error", $@"non-prod gateway detected", "Ok");
                }
                else
                {
                    // assign return of osVersion and gw name to public strings.
                    this.displayUserName = displayName;
                    // A fourth line of "2" shows a warning that is not awaited, so login continues
                    // while it is shown.
                    if (wmiCheck.ToLower() == "2")
                    {
                        Application.Current.MainPage.DisplayAlert(@"Warning", $@"WMI Object NOT detected.  please run oi manually at dos prompt", "Ok");
                    }

                    // This is for gateways for versions 5.1 and greater.
                    if (osVersion != "" && osVersion != null)
                    {
                        // Invariant culture makes "5.1" parse with a dot on any device. "5.0"
                        // fails the test and "5.10" passes. Non-numeric text throws
                        // FormatException, which ends in the generic alert.
                        if (double.Parse(osVersion, CultureInfo.InvariantCulture) >= 5.1)
                        {
                            if (this.newGW)
                            {
                                // The first-login time is recorded only for a changed gateway that
                                // also passed the version check.
                                this.GWFirstLogin = DateTime.Now;
                            }

                            // Only this branch publishes the instance to App, which marks the
                            // login as complete.
                            this.isWMI = App.WMI;
                            App.loginViewModel = this;
                        }
                        else
                        {
                            // The connection opened above stays in App.sshconnection even though
                            // login is refused.
                            await Application.Current.MainPage.DisplayAlert(@"Error", $@"Please reinstall a 5.1+ version before logging in again.", "Ok");
                        }
                    }
                    else
                    {
                        // Reached when the version line is empty.
                        await Application.Current.MainPage.DisplayAlert("Error", $@"Unable to determine gateway name.  Please reinstall a 5.1+ version before logging in", "Ok");
                    }
                }
            }

            catch (Exception ex)
            {
                // Messages are compared as exact strings, so any other wording falls through to
                // the generic alert.
                if (ex.Message == @"Permission denied (password).")
                {
                    await Application.Current.MainPage.DisplayAlert("Error", $@"Authentication failed, please check your connection information", "Ok");
                }

                else if (ex.Message == @"Connection failed to establish within the configured timeout of 60000 milliseconds.")
                {
                    await Application.Current.MainPage.DisplayAlert(@"Error", $@"SSH server failed to respond within the configured timeout, the server may be offline.", "Ok");
                }

                else if (ex.Message == @"Object reference not set to an instance of an object.")
                {
                    // Matches a NullReferenceException, e.g. from a null command result reaching
                    // Trim.
                    await Application.Current.MainPage.DisplayAlert("Error", $@"Connected but No response from command.  Verify that ssh connection will allow non-interactive commands, PowerShell must be present and in your path on the host machine.", "Ok");
                }

                else
                {
                    await Application.Current.MainPage.DisplayAlert("Error", $@"Check Connection, and try again.", "Ok");
                }
            }
        }

        /// <summary>
        /// Runs on the client during Connect. BitConverter formats each byte as two hex digits
        /// joined by hyphens, e.g. bytes 0x1A,0x2B give "1A-2B".
        /// </summary>
        private void OnHostKeyReceived(object sender, Renci.SshNet.Common.HostKeyEventArgs e)
        {
            string hostKeyName = e.HostKeyName;
            string fingerPrint = BitConverter.ToString(e.FingerPrint);
            this.sshFingerPrint = hostKeyName + @" " + fingerPrint;
        }
    }
}
