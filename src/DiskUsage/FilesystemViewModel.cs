/*
 * Runs a listing command for a path on a remote target over a shared SSH connection, parses its
 * output into FileEntry rows and exposes them with the elapsed time as bindable properties. WMI
 * logins run wmic for a logical disk; other logins run ls -lh through a nested ssh. Assigning
 * Filesystems also sets HasNoProcess, so each assignment raises two change events. Failures show
 * an alert on the current main page instead of throwing.
 */
using System.Collections.Generic;
using System.ComponentModel;
using quarovik;
using quarovik.Models;
using Renci.SshNet;
using Xamarin.Forms;
using System;
using App.Files;

namespace DiskUsage
{
	class FilesystemViewModel: INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged = delegate { };

		string time;
		public string Time {
			get { return time; }
			set {
				time = value;
				PropertyChanged (this, new PropertyChangedEventArgs ("Time"));
			}
		}

		List<FileEntry>filesystems;
		public List<FileEntry> Filesystems {
			get { return filesystems; }
			set {
				filesystems = value;
				HasNoProcess = filesystems == null || filesystems.Count == 0;
				PropertyChanged(this,new PropertyChangedEventArgs("Filesystems"));
			}
		}

		bool hasNoProcess;
		public bool HasNoProcess {
			get { return hasNoProcess; }
			set {
				hasNoProcess = value;
				PropertyChanged (this, new PropertyChangedEventArgs ("HasNoProcess"));
			}
		}

   
		/// <summary>
		/// Blocks while the command runs. The stopwatch times only the remote call, because it
		/// stops before parsing begins. A failed command or nonzero exit status shows an alert and
		/// returns, leaving Time and Filesystems unchanged.
		/// </summary>
		public void getFilesystems (string path)
		{

			System.Diagnostics.Stopwatch watch = new System.Diagnostics.Stopwatch ();
			watch.Start ();
			SshCommand cmd = null;
			try{
				if (quarovik.App.loginViewModel.isWMI) {
					cmd = quarovik.App.sshconnection.RunCommand("wmic /node:" + ShellQuote(quarovik.App.loginViewModel.Target)+" logicaldisk where \"Caption='" + EscapeForDoubleQuotes(path)+"' \" | FIND /V \"Microsoft Corporation\"");
				} else {
					// For example, "//C$" becomes "C:" after both replacements.
					path = path.Replace ("//", "");
					path = path.Replace ('$', ':');
					// The path is single-quoted for the inner shell, then escaped so it survives
					// inside the outer double quotes.
					cmd = quarovik.App.sshconnection.RunCommand("ssh " + ShellQuote(quarovik.App.loginViewModel.Target)+" \"ls -lh " + EscapeForDoubleQuotes(ShellQuote(path))+" | awk 'NR>0{print $1 \" \" $5 \" \"$9}'\"" );
				}
				if (cmd.ExitStatus != 0) {
					throw new Exception();
				} 
			} catch(Exception) {
				Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", Constants.ALERT_INVALID_LIST, "Ok");
				return;
			}

			try {
				watch.Stop ();
				Time = watch.Elapsed.TotalSeconds.ToString ("F2") + " sec taken";
			
				string[] lines = cmd.Result.Trim('\r', '\n').Split('\n');
				List<FileEntry> entries = new List<FileEntry> ();

				if (lines.Length > 1) {
					for (int i = 1; i < lines.Length; i++) {
						string input = lines [i].Trim();
						string name = string.Empty;
						string mode = string.Empty;
						string length = string.Empty;
						// Each row must split into at least three fields (mode, size, name). A row
						// with fewer throws IndexOutOfRangeException, which leads to the
						// empty-drive alert.
						string[] parts = System.Text.RegularExpressions.Regex.Split(input, @"\s+");
						if (parts.Length > 0) {
							mode = parts[0].Trim();
							name = parts[2].Trim();
							length = parts[1].Trim();
							FileEntry entry = new FileEntry ();
							entry.Name = name;
							entry.Length = length;
							entry.Mode = mode;
							entries.Add (entry);
						}
					}
					Filesystems = entries;
				}
			} catch(IndexOutOfRangeException) {
				Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", Constants.ALERT_EMPTY_DRIVE, "Ok");
			} catch(ArgumentNullException) {
				Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", Constants.ALERT_ARGUMENT_NULL, "Ok");
			} catch(Exception) {
				Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", Constants.ALERT_ERROR, "Ok");
			}			
		}

		private static string ShellQuote(string value)
		{
			if (string.IsNullOrEmpty(value)) {
				return value;
			}
			// Wraps the value in single quotes, closing and reopening around each embedded quote,
			// so a'b becomes 'a'\''b'. A null or empty value is returned as is.
			return "'" + value.Replace("'", "'\\''") + "'";
		}

		private static string EscapeForDoubleQuotes(string value)
		{
			if (string.IsNullOrEmpty(value)) {
				return value;
			}
			// Backslashes are doubled first so that the backslashes added before $, ` and " are
			// not doubled again.
			return value.Replace("\\", "\\\\").Replace("$", "\\$").Replace("`", "\\`").Replace("\"", "\\\"");
		}
	}

}
