/*
 * Runs one remote system-information query against the login target over the shared SSH connection
 * and turns each output line into a key/value model. The query is chosen by the categoryChosen
 * text. Callers set categoryChosen first and then call GetSysInfo, which also updates the bound
 * Time property with the command's duration. GetSysInfo returns its list without storing it, and
 * InfoModels is there for a caller to publish the list to the view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Text.RegularExpressions;
using Renci.SshNet;

namespace quarovik.ViewModels
{
    public class SystemInfoViewModel : INotifyPropertyChanged
    {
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

        public SystemInfoViewModel() 
        {
           
        }

        List<Models.SystemInfoModel> models;
        public List<Models.SystemInfoModel> InfoModels { 
            get { return models; }
            set
            {
                models = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(InfoModels)));
            }
        }



        /// <summary>
        /// Must hold one of the category names tested in GetSysInfo before that method is called;
        /// the comparisons are exact and case-sensitive.
        /// </summary>
        public string categoryChosen;

        public List<Models.SystemInfoModel> GetSysInfo() {
            var models = new List<Models.SystemInfoModel>();

            // A target with characters outside the allowed set returns an empty list without
            // running a command or changing Time.
            if (!IsSafeTarget(App.loginViewModel.Target))
                return models;

            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            SshCommand sshCommand=null;
            if (categoryChosen == "OSVERSION")
            {
                // Only the OS version category switches between a wmic query and systeminfo based
                // on the WMI login setting; each other category uses one fixed command.
                if (App.loginViewModel.isWMI)
                {
                    sshCommand = App.sshconnection.RunCommand(@"cmd /c wmic /node:" + App.loginViewModel.Target + @" os get Description,Name,OSArchitecture,Version,BuildNumber /VALUE");

                }
                else
                {
                    sshCommand = App.sshconnection.RunCommand(@"systeminfo /s " + App.loginViewModel.Target + @" | find ""OS Version""");
                }

            }
            else if (categoryChosen == "NETSTAT")
            {
                sshCommand = App.sshconnection.RunCommand(@"Invoke-Command -ComputerName " + App.loginViewModel.Target + @" -ScriptBlock {netstat -nabo -p TCP}");
            }
            else if (categoryChosen == "IPCONFIG")
            {
                sshCommand = App.sshconnection.RunCommand(@"systeminfo /s " + App.loginViewModel.Target + @" | find ""IP Address""");

            }
            else if (categoryChosen == "WINPATCHES")
            {
                sshCommand = App.sshconnection.RunCommand(@"systeminfo /s " + App.loginViewModel.Target + @" | find ""KB""");
            }
            else if (categoryChosen == "DOMAIN")
            {
                sshCommand = App.sshconnection.RunCommand(@"if ((Get-WmiObject -Computer " + App.loginViewModel.Target + @" win32_computersystem).partofdomain -eq $true) {write-output ((Get-WmiObject -Computer " + App.loginViewModel.Target + @" win32_computersystem).Domain)}");
            }
            else if (categoryChosen == "SERIALNO")
            {
                sshCommand = App.sshconnection.RunCommand(@"wmic /node:" + App.loginViewModel.Target + @" bios get serialnumber");

            }
            else if (categoryChosen == "BIOSVERSION") 
            {
                sshCommand = App.sshconnection.RunCommand(@"wmic /node:" + App.loginViewModel.Target + @" BIOS get SMBIOSBIOSVersion");

            }
            else if (categoryChosen == "UPTIME")
            {
                sshCommand = App.sshconnection.RunCommand(@"wmic /node:" + App.loginViewModel.Target + @" path Win32_OperatingSystem Get LastBootUpTime /VALUE");
            }

            stopwatch.Stop();
            // Uses the same format as the service list, at most one decimal, so 0.84 seconds gives
            // "0.8s".
            Time = stopwatch.Elapsed.TotalSeconds.ToString("0.#") + "s";

            // Leading and trailing line breaks are removed, so each line left is a row; empty output
            // gives an empty list.
            var rows = sshCommand.Result.Trim('\r', '\n').Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            // The command is disposed once its output has been read, since only the split rows are
            // used after this.
            sshCommand.Dispose();
            if (rows.Length > 0)
            {
                for (var i = 0; i < rows.Length; i++)
                {


                    var infoModel = new quarovik.Models.SystemInfoModel();

                    var row = rows[i].Trim();
                    // Splits at the first colon, or the first equals sign of wmic's /VALUE lines, only,
                    // so values that contain colons, such as times or IPv6 addresses, stay whole.
                    var rawCols = row.Split(new[] { ':', '=' }, 2);
                    // A row with neither separator still adds a model whose Key and Value keep
                    // their defaults; the value keeps any space after the separator, so "OS
                    // Version: 10" gives Key "OS Version" and Value " 10".
                    if (rawCols.Length > 1)
                    {
                        infoModel.Key = rawCols[0];
                        infoModel.Value = rawCols[1];
                    }


                    // Models are added in output order, one per non-empty line.
                    models.Add(infoModel);
                }
            }
     

            return models;

            
        }

        /// <summary>
        /// Uses the same character check as the service list, and null or text made only of
        /// letters, digits, dots, underscores, colons and hyphens passes.
        /// </summary>
        static bool IsSafeTarget(string target)
        {
            return target == null || Regex.IsMatch(target, @"^[A-Za-z0-9._:\-]*$");
        }
      

    }
}
