/*
 * Page whose web view loads the URL passed to its constructor.
 */
using Xamarin.Forms;
namespace quarovik.Views.SettingsPages
{
	public partial class WebPages : ContentPage
	{
		public WebPages(string url)
		{
			InitializeComponent();
			myWebview.Source = url;
		}
	}
}
