/*
 * Lists the target's drives over the shared SSH connection and exposes them as DriveModel rows for
 * binding. WMI logins run wmic in list format, and its Name=Value blocks are first rewritten into
 * comma-separated lines. Other logins run df through awk, which already emits comma-separated
 * lines. Both kinds then go through one parser that skips the first line and maps six fields by
 * position. Setting Drivesystems also updates HasNoProcess, and errors show alerts rather than
 * propagate.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Renci.SshNet;
using System.ComponentModel;
using quarovik.Models;
using Xamarin.Forms;

namespace quarovik.ViewModels
{	
	public class DriveViewModel: INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged = delegate { };
		List<DriveModel>drivesystems;
		public List<DriveModel> Drivesystems {
			get { return drivesystems; }
			set { 
				drivesystems = value;
				HasNoProcess = drivesystems == null || drivesystems.Count == 0;
				PropertyChanged(this, new PropertyChangedEventArgs("Drivesystems")); 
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

		public DriveViewModel ()
		{
		}
		/// <summary>
		/// Gets the drivesystems.
		/// </summary>
		public void GetDrivesystems ()
		{  
			SshCommand cmd = null;
			try{
				if (App.loginViewModel.isWMI) {
					cmd = App.sshconnection.RunCommand("wmic /node:" + ShellQuote(App.loginViewModel.Target) + " logicaldisk get size,freespace,name,filesystem,volumeserialnumber,description /format:list");
				} else {
					cmd = App.sshconnection.RunCommand("df -mh " + ShellQuote(App.loginViewModel.Target) + " | awk 'NR>0''{ print $6 \",\" $2 \",\" $3 \",\" $4 \",\" $5 \",\" $1}'");
				}

				if (cmd.ExitStatus != 0){
						throw new Exception();
				}
			
			} catch(Exception) {
				// cmd is still null when RunCommand itself threw, hence the conditional dispose.
				cmd?.Dispose ();
				Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", Constants.ALERT_INVALID_LIST, "Ok");
				return;
			}

			try {
				string[] lines = cmd.Result.Trim('\r', '\n').Split('\n');
				List<DriveModel> drives = new List<DriveModel>();
				if (App.loginViewModel.isWMI) {
					// The list format has a Name=Value line for each property and blank lines between
					// drives: each drive becomes one line in the df order read below, after a header line.
					List<string> rows = new List<string> { string.Empty };
					// Carriage returns are removed first so the blank-line split also works on
					// CRLF output.
					foreach (string block in Regex.Split(cmd.Result.Replace("\r", ""), @"\n\s*\n")) {
						Dictionary<string, string> values = new Dictionary<string, string> ();
						foreach (Match pair in Regex.Matches(block, @"^(\w+)=(.*)$", RegexOptions.Multiline)) {
							values [pair.Groups [1].Value] = pair.Groups [2].Value.Trim ();
						}
						if (values.ContainsKey ("Name")) {
							long size, freespace;
							// Used space is Size minus FreeSpace, so Size=100 and FreeSpace=40
							// give "60". If either value fails to parse, the field is left empty.
							string usedspace = long.TryParse (values ["Size"], out size) && long.TryParse (values ["FreeSpace"], out freespace) ? (size - freespace).ToString () : string.Empty;
							// A block that has Name but lacks any other key read here throws
							// KeyNotFoundException, which ends in the general error alert.
							rows.Add (values ["Name"] + "," + values ["FileSystem"] + "," + usedspace + "," + values ["FreeSpace"] + "," + values ["VolumeSerialNumber"] + "," + values ["Description"]);
						}
					}
					lines = rows.ToArray ();
				}

				if (lines.Length > 1) {
					for (int i = 1; i < lines.Length; i++) {
						string input = lines [i].Trim();
						string name = string.Empty;
						string used = string.Empty;
						string free = string.Empty;
						string filesystem = string.Empty;
						string volume = string.Empty;
						string description  = string.Empty;
						// Fields are read by index as name, filesystem, used, free, volume and
						// description. A line with fewer than six fields throws
						// IndexOutOfRangeException and shows the empty-drive alert, which drops
						// every row parsed so far.
						string[] parts = Regex.Split(input, @",");
						if (parts.Length > 0) {
							
							name = parts [0];
							used = parts [2];
							free = parts [3];
							filesystem = parts [1];
							volume = parts [4];
							description = parts [5];
							DriveModel m = new DriveModel ();
							m.Name = name.Trim ();
							// A trailing colon is removed, so "C:" is shown as "C".
							m.Name = m.Name.TrimEnd (new [] { ':' });
							m.Used = used.Trim ();
							m.Free = free.Trim ();
							m.Filesystem = filesystem.Trim ();
							m.Volume = volume.Trim ();
							m.Description = description.Trim ();
							drives.Add (m);
						}
					}
					this.Drivesystems = drives;
				}				
			} catch(IndexOutOfRangeException) {
				Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", Constants.ALERT_EMPTY_DRIVE, "Ok");
			} catch(ArgumentNullException) {
				Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", Constants.ALERT_ARGUMENT_NULL, "Ok");
			} catch(Exception) {
				Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", Constants.ALERT_ERROR, "Ok");
			}
			cmd.Dispose ();
		}

		private static string ShellQuote(string value)
		{
			if (string.IsNullOrEmpty(value)) {
				return value;
			}
			return "'" + value.Replace("'", "'\\''") + "'";
		}

	}
}
