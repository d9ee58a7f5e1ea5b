using quarovik.ViewModels;
using GpuMonitor;
using System.Xml.Serialization;
using Xamarin.Forms;

namespace quarovik.Views.ComputerManagement
{
	public partial class GPUpdatePage : ContentPage
	{
		GPUpdateViewModel gpupdate;
		public GPUpdatePage()
		{
			InitializeComponent();
			Title = App.loginViewModel.Target;
			gpupdate = new GPUpdateViewModel();
			// The refresh is started without awaiting, so the page may first show an empty GPUOutput
			// that fills in when the binding updates.
			gpupdate.RefreshAsync();
			BindingContext = gpupdate;

			// hiển thị dấu < ở trong navigation
			NavigationPage.SetBackButtonTitle(this, "");
		}
	}
}
