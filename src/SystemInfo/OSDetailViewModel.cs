using System;
using System.Linq;
using System.Collections.ObjectModel;

using System.ComponentModel;

using Newtonsoft.Json;

using Renci.SshNet;

using Xamarin.Forms;
using Xamarin.Essentials;

using quarovik;
using quarovik.Models;

namespace SystemInfo
{
    using App = quarovik.App;

    internal class OSDetailViewModel : INotifyPropertyChanged
    {
        ObservableCollection<OSModelGroup> _infoModels;
        public ObservableCollection<OSModelGroup> InfoModels
        {
            get { return _infoModels; }
            set { _infoModels = value; PropertyChanged.Invoke(this, new PropertyChangedEventArgs("InfoModels")); }
        }

        public ObservableCollection<OSModelGroup> LoadSystemInfo()
        {
            ObservableCollection<OSModelGroup> infoModels = new ObservableCollection<OSModelGroup>();

            SshCommand result = null;

            try
            {
                string target = EscapeSingleQuotes(App.loginViewModel.Target);

                if (App.loginViewModel.isWMI)
                    result = App.sshconnection.RunCommand("echo \"linux_commands_1.0\";uname -a;uname -n;cat /proc/cpuinfo | grep 'model name' | head -n 1 | cut -d:  -f2;cat /proc/meminfo | grep MemTotal;cat /proc/meminfo | grep SwapTotal;hostname -I | awk '{printf \"%s\", $1}';awk '{printf \"%s\", $1}' /proc/uptime;echo \"windows_commands_1.0\";$os = Get-WmiObject Win32_OperatingSystem; $reportOSName = $os.Name;$sys = Get-WmiObject -Class Win32_ComputerSystem -ComputerName '" + target + "';$reportSystemManufacturer = $sys.Manufacturer; Write-Host \"\"; Write-Host \"Operating System Name: $reportOSName\"; Write-Host \"System Manufacturer: $reportSystemManufacturer\"; function Get-ComputerWMIInfo { param ($View);$os = Get-WmiObject win32_operatingsystem -ComputerName '" + target + "'; $cs = Get-WmiObject Win32_ComputerSystem -ComputerName '" + target + "'; $server = New-Object PsObject -Property @{Model = $cs.Model;RootDir = $os.WindowsDirectory;InstallDate = $os.InstallDate;LastReboot = $os.LastBootUpTime;OOB = $os.OutofBandSet;SerialNumber = ($os.SerialNumber | Out-String).Trim();RegisteredUser = $os.RegisteredUser;Domain = $cs.Domain;RoleType = $cs.DomainRole;ComputerName = $cs.Name;NoOfLP = $cs.NumberOfLogicalProcessors;NoOfPPr = $cs.NumberOfProcessors;IsHypVisPresent = $cs.HypervisorPresent}; $result = $server | Select-Object Model,RegisteredUser,OOB,SerialNumber,RootDir,InstallDate,LastReboot,IsHypVisPresent; New-Object PSObject -Property @{OSArchitecture = $os.OSArchitecture}; New-Object PSObject -Property @{Version = ($os.Caption | Out-String).Replace(\"Microsoft\", \"\").Trim()}; if ($View -eq \"Full\") {$processors = Get-WmiObject Win32_Processor -ComputerName '" + target + "'}; $result; if ($View -eq \"Full\") { $processors | select Name,NumberOfCores | ForEach-Object { $info = \"Processor: $($_.Name).\"; $number = \"No Of Cores: $($_.NumberOfCores)\"; Write-Host $info; Write-Host $number; }; }; if ($View -eq \"Full\") { $logical = Get-WmiObject Win32_ComputerSystem -ComputerName '" + target + "'; $logical | ForEach-Object { $logicalinfo = \"Logical Processors: $($_.NumberOfLogicalProcessors).\"; Write-Host $logicalinfo; };}; if ($View -eq \"Full\") { $memory = Get-WmiObject Win32_physicalmemory -ComputerName '" + target + "' | Measure-Object -Property capacity -Sum | %{$_.sum / 1GB}; New-Object PSObject -Property @{'Memory' = $memory;};};}; $(Get-ComputerWMIInfo)");
                else
                    result = App.sshconnection.RunCommand("echo \"linux_commands_1.0\";uname -a;uname -n;cat /proc/cpuinfo | grep 'model name' | head -n 1 | cut -d:  -f2;cat /proc/meminfo | grep MemTotal;cat /proc/meminfo | grep SwapTotal;hostname -I | awk '{printf \"%s\", $1}';awk '{printf \"%s\", $1}' /proc/uptime;echo \"windows_commands_1.0\";$os = Get-WmiObject Win32_OperatingSystem; $reportOSName = $os.Name;$sys = Get-WmiObject -Class Win32_ComputerSystem -ComputerName '" + target + "';$reportSystemManufacturer = $sys.Manufacturer; Write-Host \"\"; Write-Host \"Operating System Name: $reportOSName\"; Write-Host \"System Manufacturer: $reportSystemManufacturer\"; function Get-ComputerWMIInfo { param ($View);$os = Get-WmiObject win32_operatingsystem -ComputerName '" + target + "'; $cs = Get-WmiObject Win32_ComputerSystem -ComputerName '" + target + "'; $server = New-Object PsObject -Property @{Model = $cs.Model;RootDir = $os.WindowsDirectory;InstallDate = $os.InstallDate;LastReboot = $os.LastBootUpTime;OOB = $os.OutofBandSet;SerialNumber = ($os.SerialNumber | Out-String).Trim();RegisteredUser = $os.RegisteredUser;Domain = $cs.Domain;RoleType = $cs.DomainRole;ComputerName = $cs.Name;NoOfLP = $cs.NumberOfLogicalProcessors;NoOfPPr = $cs.NumberOfProcessors;IsHypVisPresent = $cs.HypervisorPresent}; $result = $server | Select-Object Model,RegisteredUser,OOB,SerialNumber,RootDir,InstallDate,LastReboot,IsHypVisPresent; New-Object PSObject -Property @{OSArchitecture = $os.OSArchitecture}; New-Object PSObject -Property @{Version = ($os.Caption | Out-String).Replace(\"Microsoft\", \"\").Trim()}; if ($View -eq \"Full\") {$processors = Get-WmiObject Win32_Processor -ComputerName '" + target + "'}; $result; if ($View -eq \"Full\") { $processors | select Name,NumberOfCores | ForEach-Object { $info = \"Processor: $($_.Name).\"; $number = \"No Of Cores: $($_.NumberOfCores)\"; Write-Host $info; Write-Host $number; }; }; if ($View -eq \"Full\") { $logical = Get-WmiObject Win32_ComputerSystem -ComputerName '" + target + "'; $logical | ForEach-Object { $logicalinfo = \"Logical Processors: $($_.NumberOfLogicalProcessors).\"; Write-Host $logicalinfo; };}; if ($View -eq \"Full\") { $memory = Get-WmiObject Win32_physicalmemory -ComputerName '" + target + "' | Measure-Object -Property capacity -Sum | Foreach {\"{0:N2}\" -f ([math]::round(($_.Sum / 1GB),2))}; New-Object PSObject -Property @{'Memory' = $memory;};}}; $(Get-ComputerWMIInfo)");
                
                if (result.ExitStatus != 0)
                    throw new Exception();
            }
            catch (Exception)
            {
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", "Error executing command/s. There is something wrong with the connection or the remote server. Please report this issue in GitHub.", "OK");
                return infoModels;
            }

            try
            {
                string[] commandresults = result.Result.Trim(new Char[] { '\r', '\n' }).Split('\n');

                int linecount = 2;

                //Linux Section
                OSModelGroup linuxItemModels = new OSModelGroup();

                linuxItemModels.Heading = "LINUX/MAC";

                while (commandresults[linecount].StartsWith("windows_commands_1.0") != true)
                {
                    string line = commandresults[linecount].Trim();
                    if (line.Contains(":") == true)
                    {
                        OSModel model = new OSModel();
                        model.Key = line.Split(new[] { ':' }, 2)[0];
                        model.Value = line.Split(new[] { ':' }, 2)[1];
                        linuxItemModels.Add(model);
                    }
                    linecount++;
                }
                infoModels.Add(linuxItemModels);

                //Windows Section
                OSModelGroup windowsItemModels = new OSModelGroup();

                windowsItemModels.Heading = "WINDOWS";

                while (commandresults[linecount].StartsWith("  Version") != true)
                {
                    string line = commandresults[linecount].Trim();
                    if (line.Contains(":") == true)
                    {
                        OSModel model = new OSModel();
                        model.Key = line.Split(new[] { ':' }, 2)[0];
                        model.Value = line.Split(new[] { ':' }, 2)[1];
                        windowsItemModels.Add(model);
                    }
                    linecount++;
                }
                infoModels.Add(windowsItemModels);

                //Info Section
                OSModelGroup infoItemModels = new OSModelGroup();

                infoItemModels.Heading = "INFO";

                while (linecount < commandresults.Length)
                {
                    string line = commandresults[linecount].Trim();
                    OSModel model = new OSModel();
                    model.Value = line;
                    infoItemModels.Add(model);
                    linecount++;
                }

                infoModels.Add(infoItemModels);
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

            return infoModels;
        }

        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };

        static string EscapeSingleQuotes(string value)
        {
            return value?.Replace("'", "''");
        }
    }
}
