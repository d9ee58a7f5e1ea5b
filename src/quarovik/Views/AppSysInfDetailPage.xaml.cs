using quarovik.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace quarovik.Views
{
	// Learn more about making custom code visible in the Xamarin.Forms previewer
	// by visiting https://aka.ms/xamarinforms-previewer
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AppSysInfDetailPage : ContentPage
	{
		/// <summary>
		/// Shows the name/value rows of infModel read-only; selection is disabled in the XAML.
		/// </summary>
		public AppSysInfDetailPage(AppSysInfModel infModel)
		{
			InitializeComponent();

            // Title comes from the login view model's current target, so it must be set before
            // this page is created.
            Title = App.loginViewModel.Target; // Title은 "192.168.100.105"와 같은 조회 시스템 이름

            // An empty back button title hides the previous page's title on the back button.
            NavigationPage.SetBackButtonTitle(this, "");

			// application, system information list as INF
			infListView.ItemsSource = infModel.theModelList;
		}

    }
}
