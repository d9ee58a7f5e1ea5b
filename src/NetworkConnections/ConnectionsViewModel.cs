using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Renci.SshNet;
using System.Text.RegularExpressions;
using App.Network.Connections;

namespace NetworkConnections
{
    class ConnectionsViewModel : INotifyPropertyChanged
    {
        #region private

        private string _time;
        private List<NetworkConnection> _connections;
        private bool _hasNoConnections;

        #endregion

        /// <summary>
        /// Starting with an empty delegate lets every setter raise the event without a null check
        /// when nothing is subscribed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConnectionsViewModel()
        {

        }

        #region public

        public string Time { get { return _time; } set { _time = value; PropertyChanged(this, new PropertyChangedEventArgs("Time")); } }
        /// <summary>
        /// Setting the list also recomputes HasNoConnections, so a null or empty list shows the empty
        /// state.
        /// </summary>
        public List<NetworkConnection> Connections { get { return _connections; } set { _connections = value; HasNoConnections = _connections == null || _connections.Count == 0; PropertyChanged(this, new PropertyChangedEventArgs("Connections")); } }

        /// <summary>
        /// Raised on every set, even when the value is unchanged; normally written by the
        /// Connections setter rather than directly.
        /// </summary>
        public bool HasNoConnections
        {
            get { return _hasNoConnections; }

            set
            {
                _hasNoConnections = value;
                PropertyChanged(this, new PropertyChangedEventArgs("HasNoConnections"));
            }
        }
        #endregion


        /// <summary>
        /// 更新メソッド
        /// </summary>
        public void RefreshConnections()
        {
            // The stopwatch covers only the remote command and is stopped after a successful exit
            // status, so Time reflects the round trip and not the parsing that follows.
            var sw = new Stopwatch();
            sw.Start();
            SshCommand commandNetstat = null;
            try
            {
                // The inner try turns a bad port, a failed RunCommand or a non-zero exit status
                // into the same alert, and returns before Time or Connections change.
                try
                {
                    // Throws FormatException for a missing or invalid port, which the catch below
                    // reports as an unstable connection.
                    var targetPort = GetTargetPort();
                    // With isWMI set the ssh call is wrapped in cmd.exe /C; otherwise it is run
                    // directly.
                    if (quarovik.App.loginViewModel.isWMI)
                    {
                        commandNetstat = quarovik.App.sshconnection.RunCommand("cmd.exe /C ssh -p " + targetPort + " administrator@127.0.0.1 netstat -ano");
                    }
                    else
                    {
                        commandNetstat = quarovik.App.sshconnection.RunCommand("ssh -p" + targetPort + " administrator@127.0.0.1 netstat -ano");
                    }
                    if (commandNetstat.ExitStatus != 0)
                    {
                        throw new Exception();
                    }
                }
                catch(Exception)
                {
                    // DisplayAlert is not awaited, so the method returns while the alert is still
                    // open.
                    Application.Current.MainPage.DisplayAlert("Error!", "Seems Connection Unstable or Management tasks not supported.", "OK");
                    return;
                }

                sw.Stop();
                // For example, 1.23456 elapsed seconds gives "1.235 秒".
                Time = sw.Elapsed.TotalSeconds.ToString("0.000") + " 秒";

                // Outer newlines are trimmed first so no empty trailing element appears; each line
                // may still end in '\r', which the later Trim removes.
                string[] splitResult = commandNetstat.Result.Trim('\r', '\n').Split('\n');

                var connections = new List<NetworkConnection>();
                // With two lines or fewer, Connections is not assigned and the previous list
                // remains.
                if (splitResult.Length > 2)
                {
                    // Starting at index 2 skips the first two lines of the output.
                    for (var i = 2; i < splitResult.Length; i++)
                    {
                        var line = splitResult[i];
                        line = line.Trim();
                        // Any line containing this header text is skipped.
                        if (!line.Contains("プロトコル"))
                        {
                            var LocalAddress = string.Empty;
                            var LocalPort = string.Empty;                            
                            var RemoteAddress = string.Empty;
                            var RemotePort = string.Empty;
                            var State = string.Empty;
                            var AppliedSetting = string.Empty;
                            var OwningProcess = string.Empty;

                            // Columns are split on any run of whitespace. A line with fewer than
                            // seven fields, including a blank line, makes the indexing below throw
                            // IndexOutOfRangeException. That ends the whole refresh in the outer
                            // catch and leaves the previous Connections, because the list is
                            // published only after the loop.
                            var fields = Regex.Split(line, @"\s+");
                            if (fields.Length != 0)
                            {
                                // Fields are mapped by position, fields[0] to LocalAddress through
                                // fields[6] to OwningProcess; any fields past the seventh are
                                // ignored.
                                LocalAddress = fields[0].Trim();
                                LocalPort = fields[1].Trim();
                                RemoteAddress = fields[2].Trim();
                                RemotePort = fields[3].Trim();
                                State = fields[4].Trim();
                                AppliedSetting = fields[5].Trim();
                                OwningProcess = fields[6].Trim();


                                var connection = new NetworkConnection();
                                connection.LocalAddress = LocalAddress;
                                connection.LocalPort = LocalPort;
                                connection.RemoteAddress = RemoteAddress;
                                connection.RemotePort = RemotePort;
                                connection.State = State;
                                connection.AppliedSetting = AppliedSetting;
                                connection.OwningProcess = OwningProcess;
                                connections.Add(connection);
                            }
                        }
                    }

                    // Assigning through the property raises change events for both Connections and
                    // HasNoConnections.
                    Connections = connections;
                }
            }
            catch (System.IndexOutOfRangeException)
            {
                Application.Current.MainPage.DisplayAlert("Error!", "There is not result. Seems connection is unstable.", "OK");
            }
            //netstat not running case
            catch (ArgumentNullException)
            {
                Application.Current.MainPage.DisplayAlert("Error!", "Command not running maybe netstat command not found in your Windows.", "OK");

            }
            catch (Exception)
            {

                Application.Current.MainPage.DisplayAlert("Error!","Something Trouble Happened.", "OK");
            }
        }

        /// <summary>
        /// Returns the target port as normalized text. NumberStyles.None accepts digits only, so
        /// spaces are trimmed first, and ushort plus the zero check limits the value to 1–65535.
        /// For example " 0022 " gives "22", while "-1", "22a", "0" or null throw FormatException.
        /// </summary>
        private static string GetTargetPort()
        {
            var target = quarovik.App.loginViewModel.Target;
            ushort port;
            if (target == null || !ushort.TryParse(target.Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out port) || port == 0)
            {
                throw new FormatException();
            }
            return port.ToString(CultureInfo.InvariantCulture);
        }
    }
}
