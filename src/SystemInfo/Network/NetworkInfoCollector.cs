/*
 * Collects the IP configuration of network adapters by running a PowerShell script over
 * App.sshconnection and parsing the list-format reply into NetworkAdapterModel objects, fourteen
 * fields per adapter. App.loginViewModel.isWMI picks between a Win32_NetworkAdapterConfiguration
 * query and a Get-NetIPConfiguration script, and both drop adapters with no IP address. The
 * property setters raise PropertyChanged for registered handlers, while LoadAdapters only returns
 * its list. Errors end in alerts, and whatever was parsed before an error is returned.
 */
using Acr.UserDialogs;
using Microcharts;
using NetworkInventory;
using quarovik;
using quarovik.Models;
using quarovik.Views;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SystemInfo.Network
{
    using App = quarovik.App;

    /// <summary>
    /// Holds an adapter list and a single adapter, each raising PropertyChanged when set, and
    /// builds a fresh list in LoadAdapters.
    /// </summary>
    internal class NetworkInfoCollector
    {
        #region Property Change Notification
        /// <summary>
        /// Starts as an empty delegate, so the setters can invoke it with no null check even after
        /// every added handler is removed.
        /// </summary>
        PropertyChangedEventHandler PropertyChanged = delegate { };
        List<NetworkAdapterModel> _infoModels;
        NetworkAdapterModel _Netinfo;

        public string lastStatus;

        public void AddPropertyChangedHandler(PropertyChangedEventHandler handler)
        {
            PropertyChanged += handler;
        }

        public void RemovePropertyChangedHandler(PropertyChangedEventHandler handler)
        {
            PropertyChanged -= handler;
        }

        /// <summary>
        /// Every assignment raises PropertyChanged, even when the same list is assigned again.
        /// </summary>
        public List<NetworkAdapterModel> InfoModels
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

        public NetworkAdapterModel Netinfo
        {
            set
            {
                _Netinfo = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Netinfo)));

            }
            get
            {
                return _Netinfo;
            }

        }
        #endregion

        /// <summary>
        /// Keeps the target name literal inside the double-quoted $computer assignment. Backticks
        /// are escaped before the other characters, so the escapes added for $ and quotes are not
        /// doubled again.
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
        /// Returns one model per adapter block in reply order. Unlike LoadDisks, lines after the
        /// fourteenth field up to the next block are skipped, not stored.
        /// </summary>
        public List<NetworkAdapterModel> LoadAdapters()
        {
            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
            sw.Start();

            List<NetworkAdapterModel> networkAdapterInfoModels = new List<NetworkAdapterModel>();

            Renci.SshNet.SshCommand result = null;
            try
            {
                try
                {
                    if (App.loginViewModel.isWMI)
                    {
                        // Only adapters whose IPAddress is not null are kept. WMI returns
                        // IPAddress as an array, so one adapter's line can list several addresses.
                        result = App.sshconnection.RunCommand("$computer = \"" + EscapeForPowerShell(App.loginViewModel.Target) + "\"; get-wmiobject -class Win32_NetworkAdapterConfiguration -computername $computer | select IPAddress, IPSubnet, DefaultIPGateway, MACAddress, DHCPEnabled, DHCPServer, DNSHostName, DNSDomain, Caption, DHCPLeaseExpires, DHCPLeaseObtained, Description, DNSDomainSuffixSearchOrder, DNSServerSearchOrder | where {$_.IPAddress -ne $null}");
                    }
                    else
                    {
                        // Here each field is filled from the Get-NetIPConfiguration and NetAdapter
                        // properties shown, so the values in each field differ from the WMI
                        // branch. The search suffixes are joined into one string, because a
                        // multi-line value would break the one-line-per-field parsing. The DNS
                        // servers are joined with a space, as the suffixes are.
                        result = App.sshconnection.RunCommand("$computer = \"" + EscapeForPowerShell(App.loginViewModel.Target) + "\"; Get-NetIPConfiguration | ForEach-Object {$dnsDomSuf=[String] (Get-DnsClientGlobalSetting | Select-Object -ExpandProperty SuffixSearchList | ForEach-Object { " + "" + "$_;" + "" + " });(New-Object -TypeName psobject -Property @{IPAddress = $_.IPv4Address.IPAddress; IPSubnet =$_.IPv4Address.PrefixLength; DefaultIpGateway = $_.IPv4DefaultGateway.NextHop; MACAddress = $_.NetAdapter.MacAddress; DHCPEnabled = $_.NetAdapter.DHCP; DHCPServer =$_.IPv4Address.DHCPServer; DNSHostName = $_.NetAdapter.DriverDescription; DNSDomain = $_.NetAdapter.MediaType; Caption = $_.NetAdapter.Caption; DHCPLeaseExpires = $_.NetAdapter.DriverDate; DHCPLeaseObtained = $_.NetAdapter.DriverDate; Description = $_.NetAdapter.InterfaceDescription; DNSDomainSuffixSearchOrder = $dnsDomSuf; DNSServerSearchOrder =([String] ($_.DnsServer.ServerAddresses -join ' '));}) | Select-Object -Property @('IPAddress', 'IPSubnet', 'DefaultIpGateway', 'MACAddress', 'DHCPEnabled', 'DHCPServer', 'DNSHostName', 'DNSDomain', 'Caption', 'DHCPLeaseExpires', 'DHCPLeaseObtained', 'Description', 'DNSDomainSuffixSearchOrder', 'DNSServerSearchOrder') | Where-Object IPAddress -ne $null");
                    }

                    // A nonzero exit status is thrown only to show the ExecuteError alert, and the
                    // reply is still parsed afterwards. The CIM script's closing Select-Object
                    // fixes the property order that the fourteen reads below follow.
                    if (result.ExitStatus != 0)
                    {
                        throw new Exception();
                    }
                }
                catch (Exception e)
                {
                    Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.Error, AppResources.ExecuteError, AppResources.OK);
                }

                sw.Stop();

                // Outer newlines are trimmed first so a leading blank line cannot stop the loop.
                // Any \r left at line ends by the split is removed by each Trim.
                string[] result2 = result.Result.Trim('\r', '\n').Split('\n');
                int iterator = 0;

                // Each block must begin with a line starting with the AppResources.IPAddress text.
                // The label printed by PowerShell has to match that resource, or no adapter is
                // read.
                while (iterator < result2.Length && result2[iterator].StartsWith(AppResources.IPAddress))
                {
                    var m = new NetworkAdapterModel();
                    var u = result2[iterator].Trim();
                    // Only the first colon splits label from value, so values with colons, such as
                    // IPv6 addresses or lease times, stay whole: "Key : a:b" gives "a:b".
                    m.IPAddress = u.Split(new char[] { ':' }, 2)[1].Trim();

                    iterator += 1;
                    // Lines are read with no bounds check. A reply that ends inside a block throws
                    // IndexOutOfRangeException, and the partial model is not added.
                    u = result2[iterator].Trim();
                    m.IPSubnet = u.Split(new char[] { ':' }, 2)[1].Trim();

                    iterator += 1;
                    u = result2[iterator].Trim();
                    m.DefaultIpGateway = u.Split(new char[] { ':' }, 2)[1].Trim();

                    iterator += 1;
                    u = result2[iterator].Trim();
                    m.MACAddress = u.Split(new char[] { ':' }, 2)[1].Trim();

                    iterator += 1;
                    u = result2[iterator].Trim();
                    m.DHCPEnabled = u.Split(new char[] { ':' }, 2)[1].Trim();

                    iterator += 1;
                    u = result2[iterator].Trim();
                    m.DHCPServer = u.Split(new char[] { ':' }, 2)[1].Trim();

                    iterator += 1;
                    u = result2[iterator].Trim();
                    m.DNSHostName = u.Split(new char[] { ':' }, 2)[1].Trim();

                    iterator += 1;
                    u = result2[iterator].Trim();
                    m.DNSDomain = u.Split(new char[] { ':' }, 2)[1].Trim();

                    iterator += 1;
                    u = result2[iterator].Trim();
                    m.Caption = u.Split(new char[] { ':' }, 2)[1].Trim();

                    iterator += 1;
                    u = result2[iterator].Trim();
                    m.DHCPLeaseExpires = u.Split(new char[] { ':' }, 2)[1].Trim();

                    iterator += 1;
                    u = result2[iterator].Trim();
                    m.DHCPLeaseObtained = u.Split(new char[] { ':' }, 2)[1].Trim();

                    iterator += 1;
                    u = result2[iterator].Trim();
                    m.Description = u.Split(new char[] { ':' }, 2)[1].Trim();

                    iterator += 1;
                    u = result2[iterator].Trim();
                    m.DNSDomainSuffixSearchOrder = u.Split(new char[] { ':' }, 2)[1].Trim();

                    iterator += 1;
                    u = result2[iterator].Trim();
                    m.DNSServerSearchOrder = u.Split(new char[] { ':' }, 2)[1].Trim();

                    iterator += 1;

                    // Skips the blank separator and any further lines until the next line starting
                    // with the AppResources.IPAddress text or the end of the reply.
                    while (iterator < result2.Length && !result2[iterator].StartsWith(AppResources.IPAddress))
                    {
                        iterator += 1;
                    }


                    networkAdapterInfoModels.Add(m);
                }
            }
            catch (System.IndexOutOfRangeException e)
            {
                // Reached when a block is cut short or a field line has no colon. Earlier adapters
                // are still returned.
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.Error, AppResources.ResultEmpty, AppResources.OK);

            }
            catch (System.ArgumentNullException e)
            {
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.Error, AppResources.ResultEmptyVar, AppResources.OK);
            }
            catch (Exception e)
            {
                // Also catches the NullReferenceException raised when RunCommand failed and result
                // stayed null.
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResources.Error, AppResources.UnknownError, AppResources.OK);
            }


            return networkAdapterInfoModels;
        }
    }


}
