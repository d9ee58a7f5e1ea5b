using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using App.Network.Ping;
using Renci.SshNet;
using Xamarin.Forms;

namespace RemoteCommands
{
	/// <summary>
	/// Pings an address from the target through the SSH connection and shows the replies.
	/// </summary>
	class CommandViewModel : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged = delegate { };

		string result;
		public string RESULT {
			get { return result; }
			set {
				result = value;
				PropertyChanged (this, new PropertyChangedEventArgs ("RESULT"));
			}
		}

		/// <summary>
		/// Runs a probe on the target in the form the login chose; when it failed, tells the user
		/// and answers null.
		/// </summary>
		internal static SshCommand RunProbe (string probe)
		{
			try {
				SshCommand cmd = quarovik.App.sshconnection.RunCommand(quarovik.App.loginViewModel.isWMI ? "cmd.exe /C " + probe : probe);
				if (cmd.ExitStatus == 0) {
					return cmd;
				}
			} catch(Exception) {
			}
			Device.BeginInvokeOnMainThread(() => Application.Current.MainPage.DisplayAlert("Error!", "Seems Connection Unstable or Management tasks not supported.", "OK"));
			return null;
		}

		public async Task ProbeAddressAsync (string address)
		{
			string probe = "ssh " + quarovik.App.loginViewModel.Target + " powershell Test-Connection '" + address.Replace("'", "'\\''") + "' -ErrorAction SilentlyContinue";
			SshCommand cmd = await Task.Run(() => RunProbe(probe));
			if (cmd == null) {
				return;
			}

			// Two header lines (names, dashes), then one row a reply: Source Destination
			// IPV4Address [IPV6Address] Bytes Time(ms).
			string[] lines = cmd.Result.Trim('\r', '\n').Split('\n');
			List<string> replies = new List<string>();
			for (int i = 2; i < lines.Length; i++) {
				string[] parts = Regex.Split(lines[i].Trim(), @"\s+");
				if (parts.Length >= 5) {
					PingResult reply = new PingResult();
					reply.Source = parts[0];
					reply.Destination = parts[1];
					reply.IPV4Address = parts[2];
					reply.IPV6Address = parts.Length > 5 ? parts[3] : "";
					reply.ReplySize = parts[parts.Length - 2];
					reply.ResponseTime = parts[parts.Length - 1];
					replies.Add("Reply from " + reply.IPV4Address + ": bytes=" + reply.ReplySize + " time=" + reply.ResponseTime + "ms");
				}
			}
			RESULT = replies.Count > 0 ? string.Join("\n", replies) : "Request timed out.";
		}
	}
}
