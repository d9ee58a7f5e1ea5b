using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Renci.SshNet;
using quarovik.Models;

namespace ProcessMonitoring
{
    using App = quarovik.App;
    class ProcessViewModel : INotifyPropertyChanged
    {
        // The fields of Parsing.ProcessStats, in the order they are listed.
        const string Fields = "Name,ID,CPU,PM,NPM,SI,Handles,TotalProcessorTime,PagedMemorySize,PrivateMemorySize,VirtualMemorySize,Path,Company,ProductVersion,Description";

        public string ProcessID;

        #region INotifyPropertyChanged Implementation
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
        #endregion

        List<ProcessAttribute> attributes;

        public List<ProcessAttribute> Attributes
        {
            get => attributes;
            set
            {
                attributes = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Attributes)));
            }
        }

        SshCommand RunQuery()
        {
            string target = App.loginViewModel.Target.Replace("'", "''");
            if (App.loginViewModel.isWMI)
                return App.sshconnection.RunCommand("Get-Process -Id " + int.Parse(ProcessID) + " -ComputerName '" + target + "' | Format-List " + Fields);
            return App.sshconnection.RunCommand("Invoke-Command -ComputerName '" + target + "' -ScriptBlock {Get-Process -Id " + int.Parse(ProcessID) + " | Format-List " + Fields + "}");
        }

        public async void LoadAttributes()
        {
            Attributes = new List<ProcessAttribute>();
            try
            {
                SshCommand status = RunQuery();
                if (status.ExitStatus != 0)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert!", status.Error, "OK");
                    return;
                }
                foreach (var line in status.Result.Trim('\r', '\n').Split('\n'))
                {
                    // Split at the first colon only, so a path such as C:\... keeps its drive.
                    string[] part = line.Trim().Split(new[] { ':' }, 2);
                    if (part.Length == 2 && Fields.Split(',').Contains(part[0].Trim()))
                    {
                        Attributes.Add(new ProcessAttribute
                        {
                            Key = part[0].Trim(),
                            Value = part[1].Trim()
                        });
                    }
                }
            }
            catch (Exception e)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Null!", "Something went wrong!", "Try Again");
            }
        }

        /// <summary>
        /// Kills the process on the target, then asks for it again: true when it is gone.
        /// </summary>
        public bool KillProcess()
        {
            try
            {
                SshCommand status = null;
                string target = App.loginViewModel.Target.Replace("'", "''");
                if (App.loginViewModel.isWMI)
                {
                    status = App.sshconnection.RunCommand("taskkill /s '" + target + "' /pid " + int.Parse(ProcessID) + " /f");
                }
                else
                {
                    status = App.sshconnection.RunCommand("Invoke-Command -ComputerName '" + target + "' -ScriptBlock {Stop-Process -Id " + int.Parse(ProcessID) + " -Force}");
                }
                if (status.ExitStatus != 0)
                {
                    Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert!", status.Error, "OK");
                    return false;
                }
                if (RunQuery().ExitStatus == 0)
                {
                    Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert!", "Something went wrong!", "OK");
                    return false;
                }
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert!", "Done Successfully!!!", "OK");
                return true;
            }
            catch (Exception e)
            {
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Null!", "Something went wrong!", "Try Again");
                return false;
            }
        }
    }
}
