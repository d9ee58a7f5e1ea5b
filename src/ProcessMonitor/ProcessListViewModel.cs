/*
 * Fetches a process list over the SSH connection held by App, parses it into ProcessStats rows and
 * exposes them for binding, along with a name filter. LoadProcesses checks the login target, runs
 * one of two remote commands chosen by isWMI, times the call, skips the first two output lines and
 * splits each remaining line into fields. The result is stored both as Processes, which the view
 * shows, and as the unfiltered list that SearchList filters. RefreshCommand waits two seconds
 * before reloading and sets IsRefreshing around that work. Each setter raises PropertyChanged with
 * a name taken from StringTable.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Localization;
using quarovik;
using Parsing;
using Renci.SshNet;
using Xamarin.Forms;

namespace ProcessMonitor
{
	using App = quarovik.App;
	class ProcessListViewModel : INotifyPropertyChanged
	{
		private bool isRefreshing;
		private string noOfUserString;
        public bool IsRefreshing
        {
            get
            {
                return isRefreshing;
            }
            set
            {
                isRefreshing = value;
                PropertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(5382)));
            }
        }
        public string NoOfUserString
        {
            get
            {
                return noOfUserString;
            }
            set
            {
                // The stored value is a StringTable prefix plus the assigned text, so the getter
                // returns the prefixed string; assigning "12" stores that prefix followed by "12".
                noOfUserString = StringTable.GetString(61674) + value;
                PropertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(20668)));
            }
        }
        public ICommand SearchCommandList
        {
            get
            {
                // Each read builds a new Command around SearchList, and the command parameter
                // becomes the search text.
                return new Command<string>(SearchList);
            }

        }
        public ICommand RefreshCommand
        {
            get
            {
                return new Command(DoRefresh);
            }
        }
        /// <summary>
        /// Declared async void so it fits Command, which takes a plain Action.
        /// </summary>
        private async void DoRefresh()
        {
            await RefreshWithDelayAsync();
        }


        ObservableCollection<ProcessStats> allProcesses;
        public ObservableCollection<ProcessStats> GetAllProcesses()
        {
            return allProcesses;
        }
        public void SetAllProcesses(ObservableCollection<ProcessStats> e)
        {
            allProcesses = e;
        }
        ObservableCollection<ProcessStats> processes;
        /// <summary>
        /// Starting with an empty delegate means the setters can raise PropertyChanged without
        /// checking for subscribers.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
        public ObservableCollection<ProcessStats> Processes
        {
            get
            {
                return processes;
            }
            set
            {
                processes = value;
                // Replacing the collection also refreshes the count text and the empty-list flag,
                // so both follow every load and every search.
                NoOfUserString = processes.Count.ToString();
                HasNoProcess = processes == null || processes.Count == 0;

                PropertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(12132)));
            }
        }
        bool hasNoProcess;
        public bool HasNoProcess
        {
            get
            {
                return hasNoProcess;
            }
            set
            {
                hasNoProcess = value;
                PropertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(1150)));
            }
        }
        private async Task RefreshWithDelayAsync()
        {
            // The flag stays true through the delay and the load, because LoadProcesses runs
            // synchronously after the await; it is cleared even when the load returns early after
            // an alert.
            IsRefreshing = true;
            await Task.Delay(TimeSpan.FromSeconds(2));
            LoadProcesses();
            IsRefreshing = false;
        }

        string time;
        public string Time
        {
            get
            {
                return time;
            }
            set
            {
                time = value;
                PropertyChanged(this, new PropertyChangedEventArgs(StringTable.GetString(1112)));
            }
        }
        public ProcessListViewModel() 
        {
        }

        /// <summary>
        /// Null or empty passes; anything else may contain only letters, digits, dot, underscore,
        /// colon and hyphen, because the target is concatenated into a remote command line.
        /// "host-01.local" passes, "a;b" does not.
        /// </summary>
        private static bool IsSafeTarget(string target)
        {
            return string.IsNullOrEmpty(target) || System.Text.RegularExpressions.Regex.IsMatch(target, @"^[A-Za-z0-9._:\-]+$");
        }

        public void LoadProcesses()
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            // On a rejected target an alert is shown and no command is sent.
            if (!IsSafeTarget(App.loginViewModel.Target))
            {
                Application.Current.MainPage.DisplayAlert(StringTable.GetString(2450), StringTable.GetString(2464), StringTable.GetString(2746));
                return;
            }
            SshCommand cmd = null;
            try
            {
                try
                {
                    // Either way the target is placed between fixed StringTable parts to form the
                    // command text.
                    if (App.loginViewModel.isWMI)
                    {
                        cmd = App.sshconnection.RunCommand(StringTable.GetString(61684) + App.loginViewModel.Target + StringTable.GetString(61824));
                    }
                    else
                    {
                        string search = StringTable.GetString(62612);
                        cmd = App.sshconnection.RunCommand(StringTable.GetString(1784) + App.loginViewModel.Target + StringTable.GetString(49426) + search + StringTable.GetString(49464));
                    }
                    // A nonzero exit status is turned into an exception so the catch below handles
                    // failed commands and thrown errors alike.
                    if (cmd.ExitStatus != 0)
                    {
                        throw new Exception();
                    }
                }
                catch (Exception)
                {
                    // A particular StringTable substring in the error output selects a dedicated
                    // alert; any other failure gets the generic one.
                    if (cmd.Error.Contains(StringTable.GetString(63552)))
                    {
                        Application.Current.MainPage.DisplayAlert(StringTable.GetString(2450), StringTable.GetString(63610) , StringTable.GetString(2746));
                        return;
                    }

                    Application.Current.MainPage.DisplayAlert(StringTable.GetString(2450), StringTable.GetString(2464), StringTable.GetString(2746));
                    return;

                }
                // Stopped after a successful command, so Time covers the check and the remote
                // round trip but not the parsing.
                sw.Stop();

                Time = sw.Elapsed.TotalSeconds.ToString(StringTable.GetString(2754)) + StringTable.GetString(2766);

                // Only CR and LF are trimmed from the ends, and the text is split on LF; any CR
                // left inside a line is removed by the Trim below.
                string[] lines = cmd.Result.Trim(new[] {
                            '\r',
                            '\n'}
                ).Split(new[] {
                            '\n'}
                );
                var Processes = new ObservableCollection<ProcessStats>();
                // The first two lines are treated as headers. With two or fewer lines nothing is
                // assigned and the previous list stays shown.
                if (lines.Length > 2)
                {
                    // With five lines, indices 2, 3 and 4 are parsed.
                    for (int i = 2; i < lines.Length; i++)
                    {
                        string line = lines[i].Trim();
                        string image = string.Empty;
                        string id = string.Empty;
                        string cpuval = string.Empty;
                        string pmval = string.Empty;
                        // Split on a StringTable regex; fields 0 to 3 are taken as image, id, CPU
                        // and memory, and any further fields are ignored.
                        string[] dataArray = System.Text.RegularExpressions.Regex.Split(line, StringTable.GetString(2786));
                        // A line with fewer than four fields, such as a blank or wrapped line, is
                        // skipped.
                        if (dataArray.Length > 3)
                        {
                            image = dataArray[0].Trim();
                            id = dataArray[1].Trim();
                            cpuval = dataArray[2].Trim();
                            pmval = dataArray[3].Trim();

                            Processes.Add(new ProcessStats { ID = id, Name = image, PM = pmval, CPU = cpuval });
                        }
                    }
                    // The local variable shadows the property, so this. is needed to go through
                    // the setter and raise its notifications.
                    this.Processes = Processes;
                    // The same instance becomes the unfiltered list that later searches start
                    // from.
                    SetAllProcesses(this.Processes);
                }
            }
            catch (IndexOutOfRangeException)
            {
                // Each exception type selects its own alert message; all three share the same
                // title and button text.
                Application.Current.MainPage.DisplayAlert(StringTable.GetString(2450), StringTable.GetString(2806), StringTable.GetString(2746));
            }
            catch (ArgumentNullException)
            {
                Application.Current.MainPage.DisplayAlert(StringTable.GetString(2450), StringTable.GetString(3100), StringTable.GetString(2746));
            }
            catch (Exception)
            {
                Application.Current.MainPage.DisplayAlert(StringTable.GetString(2450), StringTable.GetString(3382), StringTable.GetString(2746));
            }

        }
        void SearchList(string searchText)
        {
            // searchText is lowercased and trimmed before matching; a null argument throws here. An
            // empty string matches every process because Contains("") is always true.
            searchText = searchText.ToLower();
            searchText = searchText.Trim();
            // Nothing to filter until a load has set the unfiltered list.
            if (GetAllProcesses() == null)
            {
                return;
            }
            // Both sides are lowercased, so "chr" matches "Chrome". Filtering starts from the
            // unfiltered list, not Processes, so each search replaces the last one rather than
            // narrowing it.
            var filtered = GetAllProcesses().Where(p => p.Name.ToLower().Contains(searchText));

            // Assigning through the setter updates the count and the empty flag; the unfiltered
            // list is left unchanged.
            Processes = new ObservableCollection<ProcessStats>(filtered);
        }
    }
}
