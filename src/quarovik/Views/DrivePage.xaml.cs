using quarovik.Models;
using quarovik.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace quarovik.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DrivePage : ContentPage
	{
		private DriveViewModel bindingContext;

		public DrivePage()
		{
			InitializeComponent();
			base.Title = App.loginViewModel.Target;
			bindingContext = new DriveViewModel();
			base.BindingContext = bindingContext;
			NavigationPage.SetBackButtonTitle(this, global::quarovik.Languages.Localize.Back);
			// Drives are fetched once, when the page is built, not each time it appears.
			bindingContext.GetDrivesystems();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Clears the selection, so the same drive can be tapped again after returning.
			Listview.SelectedItem = null;
		}

		private void Listview_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			DriveModel drive = (DriveModel)e.SelectedItem;
			// Clearing the selection in OnAppearing raises this again with null, and that must not
			// navigate.
			if (drive != null)
			{
				Application.Current.MainPage.Navigation.PushAsync(new FileSystemPage(drive.Name));
			}
		}
	}
}
