using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Diagnostics;
using quarovik;
using EventRecords;
using Renci.SshNet;using System.ComponentModel;namespace FilesystemMonitor{// Logview-Viewmodel
	using App = quarovik.App;

	internal class ServerRebootViewModel : INotifyPropertyChanged
    {

		// Eventhandler implementieren
		public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };

		// Die Anzeige-Elemente werden mit Public-Member verknüpft

		string time;
		public string Time   
		{
			get
			{
				return this.time;
			}
			set
			{
				this.time = value;
				PropertyChanged(this, new PropertyChangedEventArgs("Time"));
			}
		}
		List<LogonEventRecord> rebootEvents;
		public List<LogonEventRecord> RebootEvents
		{
			get
			{
				return this.rebootEvents;
			}
			set
			{
				this.rebootEvents = value;
				// This is true for both a null and an empty list, and it is raised before
				// RebootEvents.
				this.HasNoProcess = this.rebootEvents == null || this.rebootEvents.Count == 0;
				PropertyChanged(this, new PropertyChangedEventArgs("RebootEvents"));
			}
		}
		bool hasnoprocess;
		public bool HasNoProcess
		{
			get
			{
				return this.hasnoprocess;
			}
			set
			{
				this.hasnoprocess = value;
				PropertyChanged(this, new PropertyChangedEventArgs("HasNoProcess"));
			}
		}

		/// <summary>
		/// Both values are concatenated into a remote command line, so quotes, separators,
		/// redirection and line breaks are rejected. A null value passes this check.
		/// </summary>
		static bool IsUnsafeForShell(string value)
		{
			return value != null && value.IndexOfAny(new[] { '"', '\'', ';', '&', '|', '`', '$', '<', '>', '\r', '\n' }) >= 0;
		}

		public void ForceReboot(string scriptname)
		{
			Stopwatch time_mea = new Stopwatch();
			time_mea.Start();
			SshCommand command = null;
			try
			{
				if (IsUnsafeForShell(App.loginViewModel.Target) || IsUnsafeForShell(scriptname))
				{
					Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", "Invalid target or script name", "OK");
					return;
				}
				try
				{
					// Das Kommando an den Server senden.
					if (App.loginViewModel.isWMI)
					{
						// The pwsh command is wrapped in double quotes for the nested ssh call,
						// which is why quote characters are refused above.
						command = App.sshconnection.RunCommand("ssh galmebex@" + App.loginViewModel.Target + " \"pwsh -noprofile -nologo -executionpolicy Bypass " + scriptname + " \"");
					}
					else
					{
						command = App.sshconnection.RunCommand("wssh " + App.loginViewModel.Target + " pwsh -noprofile -nologo -executionpolicy Bypass " + scriptname);
					}
					// A non-zero exit is routed to the catch so the alert can be chosen from
					// stderr.
					if (command.ExitStatus != 0)
					{
						throw new System.Exception();
					}
				}
			
				catch (System.Exception)
				{
					// Stderr starting with 'Arguments' is treated as a credential failure.
					if (command.Error.StartsWith("'Arguments'"))
					{
						Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", "Wrong credentilas", "OK");
					}
					else
					{
						Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Connection error", "Connection to server failed", "OK");
					}
					return;
				}
				// The measured time covers the remote call.
				time_mea.Stop();
				// For example, 1.234 s is shown as "1.23 seconds".
				Time = time_mea.Elapsed.TotalSeconds.ToString("0.00") + " seconds";
				// Trimming the outer CR/LF keeps a trailing blank row out of the list. Rows still
				// end in '\r' after splitting on '\n', and the row's Trim removes it. The first two
				// rows are header lines and are skipped.
				string[] rows = command.Result.Trim('\r', '\n').Split('\n');
				var records = new List<LogonEventRecord>();
				if (rows.Length > 2)
				{
					for (int i = 2; i < rows.Length; i++)
					{
						string row = rows[i].Trim();
						string thetime = String.Empty;
						string theid = String.Empty;
						string themsg = String.Empty;
						// Splitting on whitespace gives the time, the id and the message's words,
						// joined again with single spaces. A row without a message keeps an empty
						// one; a row of one token is skipped.
						string[] fields = Regex.Split(row, @"\s+");
						if (fields.Length > 1)
						{
							thetime = fields[0].Trim();
							theid = fields[1].Trim();
							themsg = string.Join(" ", fields, 2, fields.Length - 2).Trim().Replace("'", "");
						
							LogonEventRecord data = new LogonEventRecord
							{
								EvtTime = thetime,
								Id = theid,
								Message = themsg
							};
							records.Add(data);
						}
					}
				}
				

				RebootEvents = records;
			}
			catch (IndexOutOfRangeException)
			{
				Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Connection error", "Index was outside the bounds of the array.", "OK");
			}
			catch (ArgumentNullException)
			{
				Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Connection error", "Parameter is null", "OK");
			}
			catch (Exception)
			{
				Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Connection error", "Something went wrong", "OK");
			}
		}
	}
}
