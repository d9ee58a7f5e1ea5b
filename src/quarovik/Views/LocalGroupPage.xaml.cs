/*
 * Shows the local groups loaded by a view model in a list and opens a detail page for whichever
 * group is tapped.
 */
using LocalGroupInfo;
using Localization;
using Startup2;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace quarovik.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LocalGroupPage : ContentPage
	{
		private LocalGroupViewModel viewModel;

		public LocalGroupPage(string category)
		{
			// The string table and app are initialized before the XAML and view model are built,
			// and the back-button title below is read from StringTable.
			StringTable.Initialize();
			AppInitializer.Initialize();
			InitializeComponent();
			Title = App.loginViewModel.Target;
			viewModel = new LocalGroupViewModel();
			viewModel.InfoModels = viewModel.LoadLocalGroups();
			BindingContext = viewModel;
			NavigationPage.SetBackButtonTitle(this, StringTable.GetString(6558));
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Clearing the selection on return lets the same group be tapped again, and OnSelected
			// ignores the null event this raises.
			this.listView.SelectedItem = null;
		}

		private void OnSelected(object sender, SelectedItemChangedEventArgs e)
		{
			if (e.SelectedItem == null)
			{
				return;
			}
			// The cast throws if the list holds any other item type.
			Models.LocalGroupModel p = (Models.LocalGroupModel)e.SelectedItem;
			Application.Current.MainPage.Navigation.PushAsync(new LocalGroupDetailPage(p));
		}

		static LocalGroupPage()
		{
			StringTable.InitializeStatics();
		}
	}
}
