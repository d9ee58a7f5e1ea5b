using System;
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using System.ComponentModel;

using System.Diagnostics;

using Xamarin.Forms;
using Xamarin.Essentials;

using Renci.SshNet;

using quarovik;
using SessionModels;

namespace UserSessions
{
    using App = quarovik.App;

    internal class UserSessionViewModel : INotifyPropertyChanged
    {
        public string Text;

        List<UserSessionModel> _infoModels;
        public List<UserSessionModel> InfoModels
        {
            get { return _infoModels; }
            // HasNoProcess is updated before InfoModels is announced, and both a null list and an
            // empty list count as having no process.
            set { _infoModels = value; HasNoProcess = _infoModels == null || _infoModels.Count == 0; PropertyChanged.Invoke(this, new PropertyChangedEventArgs("InfoModels")); }
        }

        bool _hasNoProcess;
        public bool HasNoProcess
        {
            get { return _hasNoProcess; }
            set { _hasNoProcess = value; PropertyChanged.Invoke(this, new PropertyChangedEventArgs("HasNoProcess")); }
        }

        public List<UserSessionModel> LoadSessions()
        {
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            List <UserSessionModel> sessions = new List<UserSessionModel>();

            SshCommand result = null;

            try
            {
                try
                {
                    if (App.loginViewModel.isWMI)
                    {
                        // Doubling single quotes keeps the target literal inside the single-quoted
                        // PowerShell string.
                        string target = EscapeSingleQuotes(App.loginViewModel.Target);
                        result = App.sshconnection.RunCommand("Get-WmiObject win32_process -Computer '" + target + "'| Select-Object Name, ProcessID, ThreadCount, WorkingSetSize | ForEach-Object {$workingset = $_.WorkingSetSize/ 1MB ;if($workingset -eq 0){ $workingset = '<1'; } $info = New-Object PSCustomObject -Property @{ \"Name\" = $_.Name; \"PID\" = 'pid.' + $_.ProcessID; \"Threads\" = \"$($_.ThreadCount) thrds.\";\"Mem\" = \"$($workingset) MB\"}; $result = 'id|' + $info.PID + '|name|' + $info.Name + '|threads|' + $info.Threads + '|mem|' + $info.Mem; Write-Output $result; }");
                    }
                    else
                    {
                        result = App.sshconnection.RunCommand("$processes=Get-Process -IncludeUserName;foreach ($item in $processes) { $path = $($item.Path); $result = Get-WmiObject -Class Win32_Process -Filter \"ProcessId = '$($item.Id)'\" | Select-Object GetOwner;$properties = $result.GetOwner();if ([string]::IsNullOrWhiteSpace($properties.Domain)) { $path = \"$($properties.User)\\$($path)\" } else { $path = \"$($properties.Domain)\\$($properties.User)\\$($path)\"}; echo \"id|$($item.Id)|name|$($item.ProcessName)|owner|$($path)|path|$($item.Path)\"; };");
                    }
                }
                catch (Exception)
                {
                    // The alert is not awaited, so the empty list comes back while the alert is
                    // still open.
                    Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", "Error executing command/s. There is something wrong with the connection or the remote server. Please report this issue in GitHub.", "OK");
                    return sessions;
                }

                stopwatch.Stop();

                string commandresults = result.Result;

                if (commandresults == "")
                    return sessions;

                // A whitespace-only result becomes one line without enough fields, so it ends up
                // in the format-error alert.
                string[] lines = commandresults.Trim(new Char[] { '\r', '\n' }).Split('\n');

                for (int index = 0; index < lines.Length; index++)
                {
                    string line = lines[index];
                    // Each record is "id|ID|name|NAME|KEY|VALUE|KEY|VALUE": the values sit at the odd indexes.
                    string[] properties = line.Split('|');

                    // Field 3 is the process name and field 5 is the thread count or the owner
                    // path, depending on the branch. A trailing '\r' can only remain on field 7,
                    // which is never read.
                    string username = properties[3];
                    string pid = properties[1];

                    UserSessionModel session = new UserSessionModel();
                    session.Id = pid;
                    session.UserName = username;
                    session.State = properties[5];

                    sessions.Add(session);
                }
            }
            catch (IndexOutOfRangeException)
            {
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", "The file is not properly formatted.", "OK");
            }
            catch (ArgumentNullException)
            {
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", "A null value was found.", "OK");
            }
            catch (Exception)
            {
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", "An error has occured.", "OK");
            }

            return sessions;
        }

        /// <summary>
        /// The empty handler means the setters can call Invoke without a null check, even when
        /// nothing has subscribed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };

        static string EscapeSingleQuotes(string value)
        {
            return value?.Replace("'", "''");
        }
    }
}
