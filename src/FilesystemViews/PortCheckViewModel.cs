using System.ComponentModel;
using App.Services;
using Renci.SshNet;
using Xamarin.Forms;

namespace FilesystemViews
{
	/// <summary>
	/// Tests from the target whether a host answers on a TCP port, through the SSH connection.
	/// </summary>
	class PortCheckViewModel : INotifyPropertyChanged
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

		public void ProbePort (string host, string port)
		{
			string probe = "ssh " + quarovik.App.loginViewModel.Target + " powershell Test-NetConnection '" + host.Replace("'", "'\\''") + "' -Port '" + port.Replace("'", "'\\''") + "' -InformationLevel Quiet";
			SshCommand cmd = RemoteCommands.CommandViewModel.RunProbe(probe);
			if (cmd == null) {
				return;
			}

			// The quiet test answers True or False.
			ServiceStatus status = new ServiceStatus();
			status.Status = cmd.Result.Trim() == "True" ? "open" : "closed";
			RESULT = host + ":" + port + " is " + status.Status;
		}
	}
}
