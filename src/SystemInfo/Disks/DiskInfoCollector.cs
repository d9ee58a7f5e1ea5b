/*
 * Runs a Win32_LogicalDisk query as PowerShell over the shared App.sshconnection, choosing the WMI
 * or CIM script by App.loginViewModel.isWMI, and turns the text reply into LogicalDiskModel
 * objects. The target host passes through EscapeForPowerShell before it enters the script. The
 * reply is read as list output, one "Label : value" line per field, so each script's property
 * order must match the order LoadDisks reads. Failures show alerts instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.Contracts;
using quarovik;
using quarovik.Models;
using DiskInventory;

namespace SystemInfo.Disks
{
    using App = quarovik.App;

    /// <summary>
    /// Queries the logical disks over SSH and parses each disk block into a LogicalDiskModel with sizes
    /// given in gigabytes.
    /// </summary>
    internal class DiskInfoCollector
    {
        #region Property Change Notification
        PropertyChangedEventHandler PropertyChanged = delegate { };
        List<LogicalDiskModel> _infoModels;
        LogicalDiskModel _Disk;

        public string lastStatus;

        public void AddPropertyChangedHandler(PropertyChangedEventHandler handler)
        {
            PropertyChanged += handler;
        }

        public void RemovePropertyChangedHandler(PropertyChangedEventHandler handler)
        {
            PropertyChanged -= handler;
        }

        public List<LogicalDiskModel> InfoModels
        {
            set
            {
                _infoModels = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(InfoModels)));

            }
            get
            {
                return _infoModels;
            }

        }

        public LogicalDiskModel Disk
        {
            set
            {
                _Disk = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Disk)));

            }
            get
            {
                return _Disk;
            }

        }

        #endregion

        /// <summary>
        /// Prefixes a backtick to backticks, $ and straight or typographic double quotes, so the
        /// value stays literal inside a double-quoted PowerShell string. Backticks are doubled
        /// first. Doing it later would also double the backtick added before $, turning $x into
        /// ``$x and letting $ expand again. Example: a"b$c becomes a`"b`$c.
        /// </summary>
        static string EscapeForPowerShell(string value)
        {
            if (value == null)
            {
                return value;
            }
            return value.Replace("`", "``").Replace("$", "`$").Replace("\"", "`\"").Replace("\u201C", "`\u201C").Replace("\u201D", "`\u201D").Replace("\u201E", "`\u201E");
        }

        /// <summary>
        /// Returns one model per parsed block in reply order. If parsing fails, the models finished
        /// before the failure are returned, possibly none.
        /// </summary>
        public List<LogicalDiskModel> LoadDisks()
        {
            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
            sw.Start();

            List <LogicalDiskModel> diskModels = new List<LogicalDiskModel>();

            Renci.SshNet.SshCommand result = null;
            try
            {
                try
                {
                    // The WMI script queries the named target through -computername, while the CIM
                    // script runs Get-CimInstance on the SSH host itself.
                    if (App.loginViewModel.isWMI)
                    {
                        // Sizes are bytes divided by 1GB and rounded to two places, so
                        // 500107862016 bytes gives 465.76.
                        result = App.sshconnection.RunCommand("$computer = \"" + EscapeForPowerShell(App.loginViewModel.Target) + "\"; get-wmiobject -class Win32_LogicalDisk -computername $computer | select DeviceID, VolumeName, DriveType, ProviderName,  FileSystem, Compressed, MediaType, @{'n' = \"FreeSpaceGB\"; 'e' = {[decimal]::round($_.freespace/1GB, 2)}}, @{'n' = \"SizeGB\"; 'e' = {[decimal]::round($_.size/1GB, 2)}}");
                    }
                    else
                    {
                        // New-Object with a hashtable keeps no key order, so the closing
                        // Select-Object sets the order the parser needs. MediaType is taken from
                        // Get-PhysicalDisk for the whole machine, not per logical disk.
                        result = App.sshconnection.RunCommand("$computer = \"" + EscapeForPowerShell(App.loginViewModel.Target) + "\"; Get-CimInstance -Class Win32_LogicalDisk | ForEach-Object {$ld = $_;$vn=$_.VolumeName;$fs=$_.FileSystem;$dt=$_.DriveType;$pn=$_.ProviderName;$c=$_.Compressed; $mtso=Get-PhysicalDisk | Select-Object -Property MediaType; $mt=$mtso.MediaType;$freespace = [math]::round($_.FreeSpace/1GB, 2); $size = [math]::round($_.Size/1GB, 2);(New-Object -TypeName psobject -Property @{DeviceID = $ld.DeviceID;VolumeName = $vn; DriveType = $dt; ProviderName = $pn; FileSystem = $fs; Compressed = $c; MediaType = $mt; FreeSpaceGB= $freespace; SizeGB=$size;})} | Select-Object -Property @('DeviceID', 'VolumeName', 'DriveType', 'ProviderName', 'FileSystem', 'Compressed', 'MediaType', 'FreeSpaceGB', 'SizeGB')");
                    }

                    // A nonzero exit status is thrown only to reach the ExecuteError alert below.
                    // Parsing still runs afterwards.
                    if (result.ExitStatus != 0)
                    {
                        throw new Exception();
                    }
                }
                catch(Exception e)
                {
                    // The alert is not awaited, so execution goes on to parsing. When RunCommand
                    // threw, result stays null and reading result.Result falls to the outer
                    // general catch.
                    Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.Error, AppResources.ExecuteError, AppResources.OK);
                }

                sw.Stop();

                // Trimming outer newlines and splitting on \n leaves any \r at line ends, which
                // each per-line Trim removes.
                string[] result2 = result.Result.Trim('\r', '\n').Split('\n');
                int iterator = 0;

                // A block begins at a line starting with the AppResources.DriveType text. If the
                // first line does not match, the loop never runs and the list is empty.
                while (iterator < result2.Length && result2[iterator].StartsWith(AppResources.DriveType))
                {
                    var m = new LogicalDiskModel();

                    var u = result2[iterator].Trim();
                    // Only the first colon splits label from value, so colons inside the value
                    // survive: "DeviceID : C:" gives "C:". A line with no colon throws
                    // IndexOutOfRangeException.
                    m.DeviceID = u.Split(new char[] { ':' }, 2)[1].Trim();

                    iterator += 1;
                    // Lines are read without bounds checks, so a block cut short throws
                    // IndexOutOfRangeException and its unfinished model is dropped.
                    u = result2[iterator].Trim();
                    m.VolumeName = u.Split(new char[] { ':' }, 2)[1].Trim();

                    iterator += 1;
                    u = result2[iterator].Trim();
                    m.DriveType = u.Split(new char[] { ':' }, 2)[1].Trim();

                    iterator += 1;
                    u = result2[iterator].Trim();
                    m.ProviderName = u.Split(new char[] { ':' }, 2)[1].Trim();

                    iterator += 1;
                    u = result2[iterator].Trim();
                    m.FileSystem = u.Split(new char[] { ':' }, 2)[1].Trim();
           

                    iterator += 1;
                    u = result2[iterator].Trim();
                    m.Compressed = u.Split(new char[] { ':' }, 2)[1].Trim();

                    iterator += 1;
                    u = result2[iterator].Trim();
                    m.MediaType = u.Split(new char[] { ':' }, 2)[1].Trim();

                    iterator += 1;
                    u = result2[iterator].Trim();
                    m.FreeSpaceGB = u.Split(new char[] { ':' }, 2)[1].Trim();

                    iterator += 1;
                    u = result2[iterator].Trim();
                    m.SizeGB = u.Split(new char[] { ':' }, 2)[1].Trim();

                    iterator += 1;

                    // Lines after the ninth field up to the next block start, blank ones included,
                    // are appended to Description with no separator.
                    while (iterator < result2.Length && !result2[iterator].StartsWith(AppResources.DriveType))
                    {
                       
                        u = result2[iterator].Trim();
                        m.Description += u;
                       
                        iterator += 1;
                    }


                    diskModels.Add(m);
                }
            }
            catch (System.IndexOutOfRangeException e)
            {
                // Models added before the failing line are still returned.
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.Error, AppResources.ResultEmpty, AppResources.OK);
            }
            catch (System.ArgumentNullException e)
            {
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.Error, AppResources.ResultEmptyVar, AppResources.OK);
            }
            catch (Exception e)
            {
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.Error, AppResources.UnknownError, AppResources.OK);
            }


            return diskModels;
        }
    }
    
}
