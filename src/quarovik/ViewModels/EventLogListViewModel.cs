using System;
using System.Collections.Generic;
using System.ComponentModel;
using Renci.SshNet;
using quarovik.Models;
using quarovik.Services;

namespace quarovik.ViewModels
{
    /// <summary>
    /// The target's event logs with their record counts and sizes.
    /// </summary>
    public class EventLogListViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        List<EventLogListModel> elogs;
        public List<EventLogListModel> Elogs
        {
            get { return elogs; }
            set
            {
                elogs = value;
                PropertyChanged(this, new PropertyChangedEventArgs("Elogs"));
            }
        }

        /// <summary>
        /// Fills Elogs from the gateway, one "key: value | ..." line a log.
        /// </summary>
        public void GetElog()
        {
            SshCommand result = null;
            try
            {
                try
                {
                    // Both commands must print the same "LogName | RecordCount | MaxFileSize |
                    // FileSize" line, because the parser below reads the fields by position.
                    if (App.loginViewModel.isWMI)
                    {
                        // Target sits inside single quotes in the PowerShell text, so it goes
                        // through DL.EscapeSingleQuotes first.
                        result = App.sshconnection.RunCommand("Get-WmiObject -Computer '" + DL.EscapeSingleQuotes(App.loginViewModel.Target) + "' -Class Win32_NTEventlogFile | % { Write-Host \"LogName: $($_.LogfileName) | RecordCount: $([int]$_.NumberOfRecords) | MaxFileSize: $($_.MaxFileSize) | FileSize: $($_.FileSize)\" }");
                    }
                    else
                    {
                        result = App.sshconnection.RunCommand("Get-WinEvent -ComputerName '" + DL.EscapeSingleQuotes(App.loginViewModel.Target) + "' -ListLog * -ErrorAction SilentlyContinue | % { Write-Host \"LogName: $($_.LogName) | RecordCount: $([int]$_.RecordCount) | MaxFileSize: $($_.MaximumSizeInBytes) | FileSize: $($_.FileSize)\" }");
                    }

                    // A nonzero exit status is handled like a connection failure: the inner catch
                    // alerts and returns before Elogs is touched.
                    if (result.ExitStatus != 0)
                        throw new Exception();
                }
                catch (Exception)
                {
                    Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", "Error executing command/s. There is something wrong with the connection or the remote server. Please report this issue in GitHub.", "OK");
                    return;
                }

                // Splitting on '\n' leaves a trailing '\r' on CRLF output; the Trim calls strip
                // it, and blank lines are skipped.
                foreach (string line in result.Result.Split('\n'))
                {
                    if (line.Trim() == "")
                        continue;
                    string[] parts = line.Trim().Split(new[] { " | " }, StringSplitOptions.None);
                    EventLogListModel elog = new EventLogListModel();
                    // Only the first colon splits, so a colon inside a value stays, e.g. "LogName:
                    // A:B" gives "A:B". A line with fewer than four parts throws
                    // IndexOutOfRangeException, reported below as bad format.
                    elog.LogName = parts[0].Split(new[] { ':' }, 2)[1].Trim();
                    elog.RecordCount = parts[1].Split(new[] { ':' }, 2)[1].Trim();
                    elog.MaxFileSize = parts[2].Split(new[] { ':' }, 2)[1].Trim();
                    elog.FileSize = parts[3].Split(new[] { ':' }, 2)[1].Trim();
                    // Elogs must already hold a list. Adding to it raises no PropertyChanged, and
                    // lines parsed before a failing one stay in the list.
                    Elogs.Add(elog);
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
        }
    }
}
