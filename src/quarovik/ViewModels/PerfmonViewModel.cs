/*
 * Runs a performance script on a remote machine over the app's shared SSH connection and turns its
 * line-per-value output into a PerfmonModel. It also exposes the run time and a two-slice CPU
 * chart for binding. The refresh command calls GetPerfmon and then clears IsRefreshing. setChart
 * reads Perfmodels.Cpu, so it only works after a successful GetPerfmon has stored a whole-number
 * Cpu string. When the command or the parsing fails, GetPerfmon shows an alert and returns false
 * instead of throwing.
 */
using quarovik.Models;
using quarovik.Views.ComputerManagement;
using quarovik.Views.SettingsPages;
using System;
using System.Diagnostics;
using System.Text;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Microcharts;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using SkiaSharp;

namespace quarovik.ViewModels
{
	public class PerfmonViewModel:INotifyPropertyChanged
	{
		/// <summary>
		/// Starting with an empty delegate lets every setter raise the event without a null check,
		/// even when nothing is subscribed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged = delegate { };
		/// <summary>
		/// Handles the refresh command.
		/// </summary>
		/// <value>The refresh command.</value>
		public ICommand RefreshCommand { get; protected set; }

		/// <summary>
		/// Determines if the refresh control is displaying the refreshing UI.
		/// </summary>
		/// <value><c>true</c> if is refreshing; otherwise, <c>false</c>.</value>
		bool _isRefreshing;
		public bool IsRefreshing
		{
			get { return _isRefreshing; }
			set
			{
				// Notifies only on a real change, whereas the other setters notify on every
				// assignment.
				if (_isRefreshing != value)
				{
					_isRefreshing = value;
					PropertyChanged(this, new PropertyChangedEventArgs("IsRefreshing"));
				}
			}
		}
		ChartEntry[] chartentryprocess;
		public ChartEntry[] ChartEntryProcess
		{
			get
			{
				return chartentryprocess;
			}
			set
			{
				chartentryprocess = value;
				PropertyChanged(this, new PropertyChangedEventArgs("ChartEntryProcess"));
			}
		}
		public void setChart()
		{
			// The two slices always sum to 100. For example, a Cpu of "37" gives a 37 slice and a
			// 63 slice.
			ChartEntryProcess = new[] {
				new ChartEntry(int.Parse(Perfmodels.Cpu)) {
					Label="",
					ValueLabel="",
					Color = SKColor.Parse("#0cff36")
				},
				new ChartEntry(100-int.Parse(Perfmodels.Cpu)) {
					Label="",
					ValueLabel="",
					Color = SKColor.Parse("#00FFFF")
				}
			};
		}
		/// <summary>
		/// Refresh ignores the string parameter the command passes.
		/// </summary>
		public PerfmonViewModel()
		{
			// refresh
			RefreshCommand = new Command<string>(Refresh);
		}
		string time;
		public string Time
		{
			get
			{
				return time;
			}
			set
			{
				time = value;
				PropertyChanged(this, new PropertyChangedEventArgs("Time"));
			}
		}
		PerfmonModel perfmodels;
		public PerfmonModel Perfmodels
		{
			get
			{
				return perfmodels;
			}
			set
			{
				perfmodels = value;
				PropertyChanged(this, new PropertyChangedEventArgs("Perfmodels"));
			}
		}
		static string SafeTarget(string target)
		{
			// Null or empty input is returned unchanged. Otherwise only letters, digits and the
			// characters . - _ : are kept, so "a b'c.d" becomes "abc.d" before it is placed inside
			// the quoted script argument.
			if (string.IsNullOrEmpty(target)) return target;
			StringBuilder builder = new StringBuilder();
			foreach (char c in target)
			{
				if (char.IsLetterOrDigit(c) || c == '.' || c == '-' || c == '_' || c == ':')
					builder.Append(c);
			}
			return builder.ToString();
		}
		public bool GetPerfmon()
		{
			// Only a successful remote command is timed, since the stopwatch stops after the inner
			// try and Time is set from that.
			Stopwatch stopwatch = new Stopwatch();
			stopwatch.Start();
			Renci.SshNet.SshCommand sshCommand = null;
			try
			{
				try
				{
					// In the WMI case the script is copied to the temp folder, run there, and then
					// run on the target through Invoke-Command. Otherwise Perfmon.ps1 is called
					// directly with the target as its argument.
					if (App.loginViewModel.isWMI == true)
					{
						sshCommand = App.sshconnection.RunCommand(@"powershell.exe [Console]::OutputEncoding=[System.Text.Encoding]::UTF8;chcp 65001;$targetip='" + SafeTarget(App.loginViewModel.Target) + "';$path2=$env:temp + '\\perfmoncopy.ps1';Copy-Item -Path C:\\Users\\appuser\\Desktop\\Perfmon.ps1 -Destination $path2;powershell -file $path2; Invoke-Command -ComputerName $targetip { powershell -file $Using:path2; }");
					}
					else
					{
						sshCommand = App.sshconnection.RunCommand(@"chcp 65001;Perfmon.ps1 '" + SafeTarget(App.loginViewModel.Target) + "'");
					}
					// A non-zero exit status is sent to the catch below, so it is reported as a
					// connection failure.
					if (sshCommand.ExitStatus != 0)
						throw new Exception();
				}
				catch (Exception)
				{
					App.Current.MainPage.DisplayAlert("Fail", "Could not connect", "Ok");
					return false;
				}
				stopwatch.Stop();
				Time = stopwatch.Elapsed.TotalSeconds.ToString(".##") + "s";
				// Only the outer CR/LF is trimmed and the text is split on \n, so each field is
				// trimmed again to drop a trailing \r. Values are read from index 2 onward.
				string[] performance=sshCommand.Result.Trim(new char[] { '\r', '\n' }).Split(new char[] { '\n'});
				//Value for CPU chart
				Perfmodels = new PerfmonModel();
				Perfmodels.Cpu = performance[2].Trim();
				double cpu = Double.Parse(Perfmodels.Cpu);
				// Rounding to a whole number, such as 12.6 to 13, is what lets setChart use
				// int.Parse on Cpu.
				cpu = Math.Round(cpu);
				Perfmodels.Cpu = cpu.ToString();
				//other value
				Perfmodels.Memoryavailable = performance[3].Trim();
				double processes = Double.Parse(performance[4].Trim());
				processes = Math.Round(processes, 2);
				Perfmodels.Processes = processes.ToString();
				double processorQueues = Convert.ToDouble(performance[5].Trim());
				processorQueues = Math.Round(processorQueues);			
				Perfmodels.Processorqueues = processorQueues.ToString();
				TimeSpan uptime = TimeSpan.FromSeconds(Double.Parse(performance[6].Trim()));
				Perfmodels.Uptime = uptime.ToString(@"dd\.hh\:mm\:ss");
				double threads = Convert.ToDouble(performance[7].Trim());
				threads = Math.Round(threads);
				Perfmodels.Threads = threads.ToString();
				decimal committedInUse = decimal.Parse(performance[8].Trim());
				Perfmodels.Committedinuse = committedInUse.ToString(".##");
				double availableBytes = Double.Parse(performance[9].Trim());
				// Dividing by 1073741824 (2^30) gives GiB to two decimals, so 2147483648 bytes
				// becomes "2".
				Perfmodels.Availablebytes = Math.Round(availableBytes / 1073741824,2).ToString();
				double committedBytes = Double.Parse(performance[10].Trim());
				Perfmodels.Committedbytes = Math.Round(committedBytes / 1073741824,2).ToString();
				decimal pageFaults = decimal.Parse(performance[11].Trim());
				Perfmodels.Pagefault = pageFaults.ToString(".##");
				double nonPagedBytes = Double.Parse(performance[12].Trim());
				// Dividing by 1048576 (2^20) gives MiB, so 3145728 bytes becomes "3".
				Perfmodels.Nonpaged = Math.Round(nonPagedBytes / 1048576,2).ToString();
				double pagedBytes = Double.Parse(performance[13].Trim());
				Perfmodels.Paged = Math.Round(pagedBytes / 1048576,2).ToString();
				double diskRead = Math.Round(Double.Parse(performance[14].Trim()));
				// A disk value that rounds to 0 is stored and shown as 1.
				if (diskRead == 0) diskRead = 1;
				double diskWrite = Math.Round(Double.Parse(performance[15].Trim()));
				if (diskWrite == 0) diskWrite = 1;
				Perfmodels.Diskread = diskRead.ToString();
				Perfmodels.Diskwrite = diskWrite.ToString();
				//get network data
				int networkcount = performance.Length - 16;
				int receivedcount = networkcount / 2;
				int sentcount = networkcount / 2;
				double receivedbyte = 0, sentbyte = 0;
				int line = 16;
				for (int i = 16; i < 16 + receivedcount; i++)
				{
					receivedbyte += double.Parse(performance[i].Trim());
				}
				line += receivedcount;
				for (int j = line; j < line + sentcount; j++)
				{
					sentbyte += double.Parse(performance[j].Trim());
				}
				receivedbyte = Math.Round(receivedbyte, 2);
				sentbyte = Math.Round(sentbyte, 2);
				Perfmodels.ReceivedByte = receivedbyte.ToString();
				Perfmodels.SentByte = sentbyte.ToString();
				return true;
			}
			catch (IndexOutOfRangeException)
			{
				// Reached when the output has too few lines for a fixed index between 2 and 15.
				App.Current.MainPage.DisplayAlert("Fail", "Incomplete performance data", "Ok");
				return false;
			}
			catch (ArgumentNullException)
			{
				App.Current.MainPage.DisplayAlert("Fail", "No performance data received", "Ok");
				return false;
			}
			catch (Exception)
			{
				// Number-format errors from the Parse and Convert calls end up here.
				App.Current.MainPage.DisplayAlert("Fail", "Could not read performance data", "Ok");
				return false;
			}
		}
		void Refresh(string obj)
		{
			// The result is ignored, and IsRefreshing is cleared either way so the refresh
			// indicator always stops.
			GetPerfmon();
			IsRefreshing = false;
		}
	}
}
