/*
 * Shows user sessions for the login target; each row's button offers a "Remote" action which, once
 * confirmed, runs a PowerShell pipeline over the shared SSH connection that removes the matching
 * local user on the target, then toasts the result.
 */
using System;
using Acr.UserDialogs;
using SessionModels;
using UserSessions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Diagnostics;

namespace quarovik.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RDPSessionPage : ContentPage
	{
		UserSessionViewModel viewModel;
		public RDPSessionPage(string category)
		{
			InitializeComponent();
			Title = App.loginViewModel.Target;
			viewModel = new UserSessionViewModel();
			// The sessions are loaded before BindingContext is set, so the first binding already
			// sees the filled list.
			viewModel.InfoModels = viewModel.LoadSessions();
			BindingContext = viewModel;
			NavigationPage.SetBackButtonTitle(this, "RDP Session");
		}
		private async void Button_Clicked(object sender, EventArgs e)
		{
			// The button's CommandParameter must hold the row's UserSessionModel.
			UserSessionModel session = (UserSessionModel)((Button)sender).CommandParameter;
			string action = await this.DisplayActionSheet("Action Menu", "Cancel", "Remote"
				);

			// Cancel or a dismissed sheet matches no case, so nothing runs.
			switch (action)
			{
				case "Remote":
					var result = await DisplayAlert("Remote", "Do you want to remote the user ?", "Yes", "No");
					if (result == true)
					{
						// An exit status of zero counts as success, and any other value shows the
						// failure toast.
						if (App.sshconnection.RunCommand("Get-LocalUser " + QuoteArgument(session.Id) + " | Remove-LocalUser" + " -ComputerName " + QuoteArgument(App.loginViewModel.Target)).ExitStatus == int.Parse(0x0 + ""))
						{
							UserDialogs.Instance.Toast(new ToastConfig("Remote successful"));
						}
						else
						{
							UserDialogs.Instance.Toast(new ToastConfig("Remote unsuccessful due to the error.\nError log : @user remote fail"));
						}
					}
					break;
			}
		}
		/// <summary>
		/// Wraps the text in single quotes and doubles each straight or curly single quote, so
		/// O'Neil becomes 'O''Neil' and null becomes ''.
		/// </summary>
		private static string QuoteArgument(object value)
		{
			string text = Convert.ToString(value) ?? string.Empty;
			return "'" + text.Replace("'", "''").Replace("\u2018", "\u2018\u2018").Replace("\u2019", "\u2019\u2019") + "'";
		}
	}
}
