/*
 * Lists the entries of a remote directory and lets the user open subfolders or delete and rename
 * entries over SSH. The constructor fills a view model through getFilesystems and binds its list;
 * tapping a directory pushes a new page for the extended path and listens for that page's
 * Disappearing event to restore this page's path. option_Clicked asks for an action, then branches
 * on demo mode, WMI login and directory versus file before running an "fs" command with
 * single-quoted arguments, showing a toast when the command exits with status 0 and an error alert
 * otherwise.
 */
using System;
using System.Collections.Generic;
using Acr.UserDialogs;
using App.Files;
using quarovik.Languages;
using DiskUsage;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace quarovik.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FileSystemPage : ContentPage
	{
		/// <summary>
		/// Base for child and command paths; it is extended when a folder is tapped and reset to
		/// openedPath when the child page closes.
		/// </summary>
		private string mainpath;

		private string openedPath;

		private FilesystemViewModel bindingContext;

		private string listedPath;

		public FileSystemPage(string path)
		{
			mainpath = "";
			openedPath = "";
			listedPath = string.Empty;
			InitializeComponent();
			base.Title = App.loginViewModel.Target;
			bindingContext = new FilesystemViewModel();
			bindingContext.Filesystems = new List<FileEntry>();
			listedPath = path;
			base.BindingContext = bindingContext;
			NavigationPage.SetBackButtonTitle(this, global::quarovik.Languages.Localize.Back);
			bindingContext.getFilesystems(listedPath);
			Listview.ItemsSource = bindingContext.Filesystems;
			openedPath = path;
			mainpath = openedPath;
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// If the new entry's Name is null or empty, the ItemSelected handler takes its else
			// branch and clears the selection, so the same row can be tapped again.
			Listview.SelectedItem = new FileEntry();
		}

		private void Listview_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			FileEntry fileEntry = (FileEntry)e.SelectedItem;
			if (fileEntry != null && !string.IsNullOrEmpty(fileEntry.Name))
			{
				// Only entries whose mode starts with 'd' open a child page; tapping any other
				// entry does nothing.
				if (fileEntry.Mode[0] == 'd')
				{
					// From "C", tapping "Users" gives "C\Users\"; tapping "Docs" there gives
					// "C\Users\\Docs\", whose doubled backslash option_Clicked folds back to one.
					mainpath = mainpath + "\\" + fileEntry.Name.Trim() + "\\";
					FileSystemPage fileSystemPage = new FileSystemPage(mainpath);
					fileSystemPage.Disappearing += ChildPage_Disappearing;
					Application.Current.MainPage.Navigation.PushAsync(fileSystemPage);
				}
			}
			else
			{
				Listview.SelectedItem = null;
			}
		}

		private void ChildPage_Disappearing(object sender, EventArgs e)
		{
			((FileSystemPage)sender).Disappearing -= ChildPage_Disappearing;
			// Without this reset, the next folder tap would append to the child's path instead of
			// this page's path.
			mainpath = openedPath;
			OnAppearing();
		}

		private static string QuoteArgument(string value)
		{
			// Each quote becomes '\'' (close the quote, add an escaped quote, reopen it), so
			// "it's" becomes 'it'\''s', which a POSIX shell reads as one argument.
			return "'" + value.Replace("'", "'\\''") + "'";
		}

		private async void option_Clicked(object sender, EventArgs e)
		{
			Button button = (Button)sender;
			FileEntry entry = button.CommandParameter as FileEntry;
			string result = await DisplayActionSheet(global::quarovik.Languages.Localize.Select, global::quarovik.Languages.Localize.Cancel, Localize.Delete, Localize.Rename);
			// In demo mode the chosen action is ignored and only an info alert is shown.
			if (App.demoVersion)
			{
				await DisplayAlert(global::quarovik.Languages.Localize.Info, global::quarovik.Languages.Localize.demomode, global::quarovik.Languages.Localize.Ok);
			}
			else if (App.loginViewModel.isWMI)
			{
				// Under a WMI login neither folders nor files can be deleted or renamed; Cancel
				// returns without an alert.
				if (entry.Mode.StartsWith("d"))
				{
					if (result == Localize.Delete)
					{
						await DisplayAlert(global::quarovik.Languages.Localize.Device, Localize.operationnotpossible, global::quarovik.Languages.Localize.Ok);
						return;
					}
					if (result == Localize.Rename)
					{
						await DisplayAlert(global::quarovik.Languages.Localize.Device, Localize.operationnotpossible, global::quarovik.Languages.Localize.Ok);
						return;
					}
					return;
				}
				if (result == Localize.Delete || result == Localize.Rename)
				{
					await DisplayAlert(global::quarovik.Languages.Localize.Device, Localize.operationnotpossible, global::quarovik.Languages.Localize.Ok);
				}
			}
			else if (entry.Mode.StartsWith("d"))
			{
				if (result == Localize.Delete)
				{
					// Folders can be renamed here but not deleted.
					await DisplayAlert(global::quarovik.Languages.Localize.Device, Localize.wrongfolder, global::quarovik.Languages.Localize.Ok);
				}
				else
				{
					if (result != Localize.Rename)
					{
						return;
					}
					// The prompt returns null on Cancel; both null and an empty name skip the
					// command.
					string text = await DisplayPromptAsync(quarovik.Languages.Localize.Rename, quarovik.Languages.Localize.renamethisfile, global::quarovik.Languages.Localize.Yes, global::quarovik.Languages.Localize.Cancel, null, -1, Keyboard.Create(KeyboardFlags.Spellcheck), "");
					if (text != null && text != "")
					{
						try
						{
							// Joins the name with one backslash and folds doubled backslashes, so
							// "C\Users\" plus "a.txt" gives "C\Users\a.txt". Any doubled single
							// quote becomes one quote before quoting.
							string filepath = (mainpath.Replace("''", "'") + "\\" + entry.Name.Trim()).Replace("\\\\", "\\");
							// A nonzero exit status is thrown so that it shares the catch block's
							// alert with any exception raised by RunCommand.
							if (App.sshconnection.RunCommand("fs " + QuoteArgument(App.loginViewModel.Target) + " rename " + QuoteArgument(filepath) + " " + QuoteArgument(text)).ExitStatus != 0)
							{
								throw new Exception();
							}
							ToastConfig toastConfig = new ToastConfig(global::quarovik.Languages.Localize.Deleted);
							toastConfig.Duration = TimeSpan.FromSeconds(5.0);
							UserDialogs.Instance.Toast(toastConfig);
						}
						catch
						{
							await DisplayAlert("Error", Constants.ALERT_ERROR, "Ok");
						}
					}
				}
			}
			else if (result == Localize.Delete)
			{
				// Nothing runs unless the user confirms the deletion.
				if (await DisplayAlert(global::quarovik.Languages.Localize.Delete, Localize.sureToDelete, global::quarovik.Languages.Localize.Yes, global::quarovik.Languages.Localize.No))
				{
					string path = (mainpath.Replace("''", "'") + "\\" + entry.Name.Trim()).Replace("\\\\", "\\");
					if (App.sshconnection.RunCommand("fs " + QuoteArgument(App.loginViewModel.Target) + " delete " + QuoteArgument(path)).ExitStatus != 0)
					{
						await DisplayAlert("Error", Constants.ALERT_ERROR, "Ok");
						return;
					}
					ToastConfig toastConfig = new ToastConfig(global::quarovik.Languages.Localize.Deleted);
					toastConfig.Duration = TimeSpan.FromSeconds(5.0);
					UserDialogs.Instance.Toast(toastConfig);
				}
			}
			else if (result == Localize.Rename)
			{
				// The file rename follows the same path building, quoting and error handling as
				// the folder rename above.
				string text = await DisplayPromptAsync(quarovik.Languages.Localize.Rename, quarovik.Languages.Localize.renamethisfile, global::quarovik.Languages.Localize.Yes, global::quarovik.Languages.Localize.Cancel, null, -1, Keyboard.Create(KeyboardFlags.Spellcheck), "");
				if (text != null && text != "")
				{
					try
					{
						string filepath = (mainpath.Replace("''", "'") + "\\" + entry.Name.Trim()).Replace("\\\\", "\\");
						if (App.sshconnection.RunCommand("fs " + QuoteArgument(App.loginViewModel.Target) + " rename " + QuoteArgument(filepath) + " " + QuoteArgument(text)).ExitStatus != 0)
						{
							throw new Exception();
						}
						ToastConfig toastConfig = new ToastConfig(global::quarovik.Languages.Localize.Deleted);
						toastConfig.Duration = TimeSpan.FromSeconds(5.0);
						UserDialogs.Instance.Toast(toastConfig);
					}
					catch
					{
						await DisplayAlert("Error", Constants.ALERT_ERROR, "Ok");
					}
				}
			}
		}
	}
}
