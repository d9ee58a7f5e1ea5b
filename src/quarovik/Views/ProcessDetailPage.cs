/*
 * Shows one process's details: the constructor builds a view model for the given id, loads its
 * attributes and binds it, and the kill handler asks for confirmation before calling the view
 * model's kill.
 */
using ProcessMonitoring;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace quarovik.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ProcessDetailPage : ContentPage
	{
		ProcessViewModel viewModel;

		public ProcessDetailPage(string processId)
		{
			InitializeComponent();

			Title = App.loginViewModel.Target;

			viewModel = new ProcessViewModel();
			// The id is set before LoadAttributes runs below.
			viewModel.ProcessID = processId;
			NavigationPage.SetBackButtonTitle(this, "Back");

			viewModel.LoadAttributes();

			BindingContext = viewModel;
		}
		async void OnKillClicked(object e, EventArgs i)
		{
			// In the demo build, killing is refused with an alert and no confirmation is shown.
			if (App.demoVersion)
				await DisplayAlert("Different processes", "Not in DEMO version", "Ok");
			else if (await Application.Current.MainPage.DisplayAlert("Kill process", "Kill process?", "Yes", "No"))
			{
				// The button hides only when KillProcess returns true, so a failed kill leaves
				// it visible for another try.
				if (viewModel.KillProcess())
					killButton.IsVisible = false;
			}
		}
	}
}
