using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using EventLogging;
using Localization;
using quarovik;

namespace SshEventMonitor
{
    using App = quarovik.App;

    class RemoteDesktopEventsViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private string time;
        private List<EventLogEntry> events;
        private bool _hasNoProcess;

        public RemoteDesktopEventsViewModel()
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

        public List<EventLogEntry> Events
        {
            get { return events; }
            set
            {
                events = value;
                HasNoProcess = events == null || events.Count == 0;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Events)));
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

        public void QueryEvents(string sid)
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
                        sshcmd = App.sshconnection.RunCommand(StringTable.GetString(66676) + App.loginViewModel.Target +
                                        StringTable.GetString(66728) + sid + StringTable.GetString(66990));
                    }
                    else
                    {
                        sshcmd = App.sshconnection.RunCommand("psexec64 -accepteula -nobanner -i '" + quarovik.Services.DL.EscapeSingleQuotes(App.loginViewModel.Target) + "'" +
                                        StringTable.GetString(67706));
                    }
                    if (sshcmd.ExitStatus != 0) throw new Exception();
                }
                catch (Exception)
                {
                    if (sshcmd.Error.StartsWith("psexec could not connect to machine"))
                    {
                        Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Warn", "Can't connect to target: Machine refused psexec connection.", "Ok");
                    }
                    else if (sshcmd.Error.StartsWith("InvalidArgument"))
                    {
                        Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Warn", "Your browser doesn't have administrator priveleges", "Ok");
                    }
                    else
                    {
                        Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", "Error has occured during this call.", "Ok");
                    }
                    return;
                }

                sw.Stop();
                Time = sw.Elapsed.TotalSeconds.ToString("n1") + " sec";

                var outputLines = sshcmd.Result.Trim(new char[] { '\r', '\n' }).Split('\n');
                var entries = new List<EventLogEntry>();
                if (outputLines.Length > 2)
                {
                    for (var i = 2; i < outputLines.Length; i++)
                    {
                        var line = outputLines[i].Trim();
                        var data = System.Text.RegularExpressions.Regex.Split(line, " ");
                        if (data.Length == 0) continue;
                        var username = data[0].Trim();
                        var session = StringTable.GetString(69302) + data[1].Trim();
                        var source = data[2].Trim();
                        var evtTime = data[3].Trim();
                        var message = data[4].Replace(StringTable.GetString(69330), StringTable.GetString(69380)).Trim();
                        entries.Add(new EventLogEntry {
                            User = username,
                            Session = session,
                            Source = source,
                            EvtTime = evtTime,
                            Message = message
                        });
                    }
                }
                Events = entries;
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
