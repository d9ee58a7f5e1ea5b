using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using Localization;
using LogonTracking;
using quarovik;

namespace ViewModels
{
    using App = quarovik.App;

    class LoginHistoryViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private string time;
        private List<LogonSession> logons;
        private bool _hasNoProcess;

        public LoginHistoryViewModel()
        {
            PropertyChanged += (obj, e) => { };
        }

        public string Time
        {
            get { return time; }
            set
            {
                time = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Time)));
            }
        }

        public List<LogonSession> Logons
        {
            get { return logons; }
            set
            {
                logons = value;
                HasNoProcess = logons == null || logons.Count == 0;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Logons)));
            }
        }

        public bool HasNoProcess
        {
            get { return _hasNoProcess; }
            set
            {
                _hasNoProcess = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(HasNoProcess)));
            }
        }

        public void QueryLogons(string filter)
        {
            var sw = new Stopwatch();
            sw.Start();
            Renci.SshNet.SshCommand sshcmd = null;
            try
            {
                try
                {
                    if (App.loginViewModel.isWMI)
                    {
                        sshcmd = App.sshconnection.RunCommand(StringTable.GetString(3642) + App.loginViewModel.Target +
                                        StringTable.GetString(64034) + filter + StringTable.GetString(64180));
                    }
                    else
                    {
                        sshcmd = App.sshconnection.RunCommand("psexec64 -accepteula -nobanner -i '" + quarovik.Services.DL.EscapeSingleQuotes(App.loginViewModel.Target) + "'" +
                                        StringTable.GetString(65254) + filter + StringTable.GetString(65454));
                    }
                    if (sshcmd.ExitStatus != 0) throw new Exception();
                }
                catch (System.ArgumentNullException)
                {
                    Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", "A null argument was suplied to the method.", "Ok");
                }
                catch (Exception)
                {
                    if (sshcmd.Error.StartsWith("psexec could not connect to machine"))
                    {
                        Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Warn", "Can't connect to target: Machine refused psexec connection.", "Ok");
                    }
                    else
                    {
                        Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", "Error has occured during this call.", "Ok");
                    }
                }

                sw.Stop();
                Time = sw.Elapsed.TotalSeconds.ToString("n1") + " sec";

                var outputLines = sshcmd.Result.Trim(new char[] { '\r', '\n' }).Split('\n');
                var sessions = new List<LogonSession>();
                if (outputLines.Length > 2)
                {
                    for (var i = 2; i < outputLines.Length; i++)
                    {
                        var line = outputLines[i].Trim();
                        if (line.Contains(StringTable.GetString(66528))) continue;
                        if (line.Contains(StringTable.GetString(66540))) continue;
                        if (line.Contains(StringTable.GetString(66572))) continue;
                        var data = System.Text.RegularExpressions.Regex.Split(line, " ");
                        if (data.Length == 0) continue;
                        var logonTime = data[0].Trim();
                        var user = data[1].Trim();
                        var domain = data[2].Trim();
                        var logonType = data[3].Trim();
                        if (logonType == StringTable.GetString(28344))
                        {
                            logonType = StringTable.GetString(66608);
                        }
                        else if (logonType == StringTable.GetString(66646))
                        {
                            logonType = StringTable.GetString(66654);
                        }
                        var workstation = data[4].Trim();
                        var networkAddress = data[5].Trim();
                        sessions.Add(new LogonSession {
                            Time = logonTime,
                            User = user,
                            Domain = domain,
                            LogonType = logonType,
                            Workstation = workstation,
                            NetworkAddress = networkAddress
                        });
                    }
                }
                Logons = sessions;
            }
            catch (IndexOutOfRangeException)
            {
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", StringTable.GetString(2806), "Ok");
            }
            catch (System.ArgumentNullException)
            {
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", StringTable.GetString(3100), "Ok");
            }
            catch (Exception)
            {
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", StringTable.GetString(3382), "Ok");
            }
        }
    }
}
