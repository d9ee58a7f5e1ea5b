/*
 * Runs a remote command over an SSH connection for the target entered at login and exposes the
 * result to bound views. RefreshAsync times the command, publishes the elapsed seconds through
 * Time and the command output through GPUOutput, and shows an alert instead when the target is
 * refused, the command fails or publishing fails. Each property setter raises PropertyChanged,
 * which starts as an empty delegate so it can be invoked with no subscribers.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using Renci.SshNet;
using Xamarin.Forms;

namespace GpuMonitor
{
	internal class GPUpdateViewModel : INotifyPropertyChanged
	{
		/// <summary>
		/// A target containing any of these characters is refused before it is joined into the
		/// command text.
		/// </summary>
		private static readonly char[] UnsafeShellChars = { ';', '&', '|', '`', '$', '(', ')', '<', '>', '\'', '"', '\\', '\n', '\r' };

		public string Time
		{
			get => time;
			set
			{
				time = value;
				this.PropertyChanged(this, new PropertyChangedEventArgs(Localization.StringTable.GetString(1112)));
			}
		}
		public string GPUOutput
		{
			get => gpuOutput;
			set
			{
				gpuOutput = value;
				this.PropertyChanged(this, new PropertyChangedEventArgs(Localization.StringTable.GetString(17804)));
			}
		}
		public bool HasNoProcess
		{
			get => hasNoProcess;
			set
			{
				hasNoProcess = value;
				this.PropertyChanged(this, new PropertyChangedEventArgs(Localization.StringTable.GetString(1150)));
			}
		}
		public event PropertyChangedEventHandler PropertyChanged = delegate { };
		public async void RefreshAsync()
		{
			Stopwatch stopwatch = new Stopwatch();
			stopwatch.Start();
			SshCommand command = null;
			try
			{
				// Every failure in this block, including the refused target and a nonzero exit
				// status, ends here in one alert and an early return, so the outer handlers only
				// see exceptions raised while publishing the result.
				try
				{
					string target = quarovik.App.loginViewModel.Target;
					if (target != null && target.IndexOfAny(UnsafeShellChars) >= 0)
					{
						throw new ArgumentException();
					}
					command = quarovik.App.sshconnection.RunCommand(Localization.StringTable.GetString(1784) + target + Localization.StringTable.GetString(77220));
					if (command.ExitStatus != 0)
					{
						throw new Exception();
					}
				}
				catch (Exception)
				{
					await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(Localization.StringTable.GetString(2450), Localization.StringTable.GetString(2464), Localization.StringTable.GetString(2746));
					return;
				}
				stopwatch.Stop();
				this.Time = stopwatch.Elapsed.TotalSeconds.ToString(Localization.StringTable.GetString(2754)) + Localization.StringTable.GetString(2766);
				this.GPUOutput = command.Result;
			}
			catch (IndexOutOfRangeException)
			{
				await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(Localization.StringTable.GetString(2450), Localization.StringTable.GetString(2806), Localization.StringTable.GetString(2746));
			}
			catch (ArgumentNullException)
			{
				await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(Localization.StringTable.GetString(2450), Localization.StringTable.GetString(3100), Localization.StringTable.GetString(2746));
			}
			catch (Exception)
			{
				await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(Localization.StringTable.GetString(2450), Localization.StringTable.GetString(3382), Localization.StringTable.GetString(2746));
			}
		}
		private string time;
		private string gpuOutput;
		private bool hasNoProcess;
	}
}
