using System.Collections.Generic;
using System.ComponentModel;
using App.Jobs;
using Renci.SshNet;
using Xamarin.Forms;

namespace DiskUsage2
{
	/// <summary>
	/// Traces the route from the target to a host through the SSH connection; one row a hop.
	/// </summary>
	class TracertViewModel : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged = delegate { };

		List<JobStatus> hops;
		public List<JobStatus> Hops {
			get { return hops; }
			set {
				hops = value;
				PropertyChanged (this, new PropertyChangedEventArgs ("Hops"));
			}
		}

		public void TraceRoute (string host)
		{
			string probe = "ssh " + quarovik.App.loginViewModel.Target + " tracert -d '" + host.Replace("'", "'\\''") + "'";
			SshCommand cmd = RemoteCommands.CommandViewModel.RunProbe(probe);
			if (cmd == null) {
				return;
			}

			// Two header lines (the route's target, a blank line), then one line a hop.
			string[] lines = cmd.Result.Trim('\r', '\n').Split('\n');
			List<JobStatus> rows = new List<JobStatus>();
			for (int i = 2; i < lines.Length; i++) {
				if (lines[i].Trim() != "") {
					JobStatus hop = new JobStatus();
					hop.Status = lines[i].Trim();
					rows.Add(hop);
				}
			}
			Hops = rows;
		}
	}
}
