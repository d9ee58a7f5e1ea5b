/*
 * Runs a service or process listing for the login target over the shared SSH connection, parses
 * its text output into service rows, and exposes them to a bound view through change-notifying
 * properties. LoadServices fills both the displayed Services collection and a separately kept full
 * list. Search then rebuilds Services from that full list, so each search filters the last loaded
 * set rather than the previous result. Refresh wraps LoadServices with the IsRefreshing flag. The
 * target name and WMI choice are read from App.loginViewModel, and failures are reported through
 * alerts on the current main page instead of being thrown to the caller.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Input;
using quarovik;
using Renci.SshNet;
using Xamarin.Forms;



namespace ServiceMonitor
{
    using App = quarovik.App;
    class ServiceListViewModel : INotifyPropertyChanged
    {
        public ICommand RefreshCommand { get; }

        bool isRefreshing = false;
        public bool IsRefreshing
        {
            get => isRefreshing;
            set
            {
                // Raises PropertyChanged only when the value actually changes, so repeated sets to
                // the same state don't notify the view.
                if (isRefreshing == value)
                    return;

                isRefreshing = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsRefreshing)));
            }
        }
        string noOfServices;
        public string NoOfServicesString
        {
            get { return noOfServices; }
            set
            {
                // The stored text gains a leading opening parenthesis, so a count of 12 is stored
                // and shown as "(12".
                noOfServices = "(" + value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(NoOfServicesString)));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        string time;
        public string Time
        {
            get { return time; }
            set
            {
                time = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Time)));
            }
        }
        public ServiceListViewModel()
        {
            RefreshCommand = new Command<string>(Refresh);
        }

        ObservableCollection<ServiceModels.ServiceViewModel> service;
        public ObservableCollection<ServiceModels.ServiceViewModel> Services
        {
            get { return service; }
            set
            {
                service = value;
                // Null (no load has succeeded yet) counts as no services.
                NoOfServicesString = (service == null ? 0 : service.Count).ToString();
                // True when nothing is loaded or the current collection is empty, so a search with
                // no matches also sets it.
                HasNoProcess = (service == null || service.Count == 0) ? true : false;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Services)));
            }
        }

        bool hasNoProcess;
        public bool HasNoProcess
        {
            get { return hasNoProcess; }
            set
            {
                hasNoProcess = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(HasNoProcess)));
            }
        }

        /// <summary>
        /// Full list from the last successful load, kept apart from Services so that Search filters
        /// the whole set instead of its own previous result.
        /// </summary>
        private ObservableCollection<ServiceModels.ServiceViewModel> servicelist;
        public ObservableCollection<ServiceModels.ServiceViewModel> GetAllServices() 
        {
            return this.servicelist;
        }
        
        public void SetAllServices(ObservableCollection<ServiceModels.ServiceViewModel> value)
        {
            this.servicelist = value;
        }

        /// <summary>
        /// Builds a new Command on each read of the property, and each one calls Search with the
        /// entered text.
        /// </summary>
        public ICommand SearchCommandList => new Command<string>(Search);
        
        
        /// <summary>
        /// Times the remote command, parses its rows into service entries and publishes them; a
        /// failure ends in an alert and an early return, with Services and the full list left as
        /// they were.
        /// </summary>
        public void LoadServices() 
        {

            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            SshCommand sshCommand = null;
            try
            {
                try
                {
                    // A target containing characters outside the allowed set throws here and is
                    // reported by the catch below like a failed command, so nothing is sent over
                    // SSH.
                    if (!IsSafeTarget(App.loginViewModel.Target))
                        throw new Exception();

                    if (App.loginViewModel.isWMI)
                    {
                            // get all running process
                            sshCommand = App.sshconnection.RunCommand(@"tasklist /s " + App.loginViewModel.Target + @" /svc");
                    }
                    else
                    {
                            // get all running process
                        sshCommand = App.sshconnection.RunCommand(@"sc query state= all --% --server=\\" + App.loginViewModel.Target);
                    }

                    // A nonzero exit status from the remote command counts as a failure, and its
                    // output is not parsed.
                    if (sshCommand.ExitStatus != 0)
                    {
                        throw new Exception();
                    }
                }
                catch (Exception)
                {
                    Application.Current.MainPage.DisplayAlert("Error", "Unable to retrieve services in target machine!", "Back");
                    return;
                }
                //process result and fill into the lst
                stopwatch.Stop();
                // Only the command itself is timed; "0.#" keeps at most one decimal, so 1.26
                // seconds shows as "1.3s" and 2.0 as "2s".
                Time = stopwatch.Elapsed.TotalSeconds.ToString("0.#") + "s";
                // Line breaks are stripped from both ends before splitting on line feeds; a
                // carriage return left at the end of a row is removed by the per-row Trim.
                var rows = sshCommand.Result.Trim('\r', '\n').Split('\n');
                var ServiceList = new ObservableCollection<ServiceModels.ServiceViewModel>();
                // The first two rows are treated as headers and skipped; output of two rows or
                // fewer leaves Services and the full list unchanged.
                if (rows.Length > 2)
                {
                    for (var i = 2; i < rows.Length; i++)
                    {
                        string rawRow = rows[i].Trim();
                        string name = string.Empty;
                        string status = string.Empty;
                        string display = string.Empty;
                        string startType = string.Empty;
                        // Columns are separated by runs of two or more whitespace characters, so
                        // single spaces inside a field, such as a display name, stay within it.
                        var columns = Regex.Split(rawRow, @"\s{2,}");
                        // A blank row or a row with fewer than four columns is skipped.
                        if (columns.Length >= 4)
                        {
                            // Column order is status, name, start type, display name; for example
                            // "RUNNING  svcA  Auto  Service A" gives status RUNNING, name svcA,
                            // start type Auto and display name "Service A".
                            name = columns[1];
                            status = columns[0];
                            display = columns[3];
                            startType = columns[2];


                            name = name.Trim();
                            status = status.Trim();
                            display = display.Trim();
                            startType = startType.Trim();

                            var ServiceObj = new ServiceModels.ServiceViewModel();

                            ServiceObj.Status = status;
                            ServiceObj.Name = name;
                            ServiceObj.DisplayName = display;
                            ServiceObj.StartType = startType;
                            // Status is compared exactly and case-sensitively; any status other
                            // than STOPPED is shown green.
                            if (ServiceObj.Status == "STOPPED")
                                ServiceObj.RunStop = System.Drawing.Color.Red;
                            else
                                ServiceObj.RunStop = System.Drawing.Color.LimeGreen;

                            // Flags a service set to start automatically that is stopped; a start
                            // type of "auto" in another case would not match.
                            if (ServiceObj.Status == "STOPPED" && ServiceObj.StartType == "Auto")
                                ServiceObj.YellWarn = true;
                            else
                                ServiceObj.YellWarn = false;
                            ServiceList.Add(ServiceObj);
                        }
                       



                    }
                    // Setting Services updates the count text and HasNoProcess; the same
                    // collection instance is then kept as the full list for Search.
                    Services = ServiceList;
                    SetAllServices(Services);



                }

            }
            catch (IndexOutOfRangeException)
            {
                Application.Current.MainPage.DisplayAlert("Error", "Insufficient columns received from the target", "Back");
               
                return;
            }
            catch (ArgumentNullException)
            {
                Application.Current.MainPage.DisplayAlert("Error", "It is Sample Check", "Back");
                return;

            }
            catch (Exception)
            {
                Application.Current.MainPage.DisplayAlert("Error", "An error occurred while sending the request.", "Back");
                return;
            }


        }

        /// <summary>
        /// Accepts null or text made only of letters, digits, dots, underscores, colons and
        /// hyphens; spaces, quotes or characters such as &amp; make it return false.
        /// </summary>
        static bool IsSafeTarget(string target)
        {
            return target == null || Regex.IsMatch(target, @"^[A-Za-z0-9._:\-]*$");
        }

        void Refresh(string key)
        {
            // IsRefreshing is cleared only after LoadServices returns, because the remote command
            // runs synchronously on the calling thread.
            IsRefreshing = true;
            LoadServices();
            IsRefreshing = false;


        }
        void Search(string key) 
        {
            var term = key ?? string.Empty;
            // Lower-casing uses the current culture, matching the ToLower applied to each display
            // name below.
            var searchTerm = term.ToLower().Trim();
            // Before any load there is nothing to search.
            if (GetAllServices() == null)
                return;
            // Matches on display name only, ignoring case, with the term trimmed; a null key
            // matches every service.
            var matches = GetAllServices().Where(service => service.DisplayName.ToLower().Contains(searchTerm));
            // The result is a new collection, so the full list from the last load stays intact for
            // the next search.
            Services = new ObservableCollection<ServiceModels.ServiceViewModel>(matches);
        }
        
    }
}
