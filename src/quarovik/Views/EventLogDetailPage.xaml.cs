/*
 * Shows one event log entry on a Xamarin.Forms page. The constructor prepares the string table and
 * app startup, loads the XAML, then fills eight caption and value label pairs from string-table
 * keys. It binds the page to a view model holding the entry afterwards, so each value label
 * resolves its table-supplied path against that entry.
 */
using quarovik.Models;
using EventLogs;
using Localization;
using Startup2;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
#pragma warning disable 1591

namespace quarovik.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EventLogDetailPage : ContentPage
	{
		private EventLogDetailViewModel _eventLogDetailViewModel;
		string logName;

		static EventLogDetailPage()
		{
			StringTable.InitializeStatics();
		}

		public EventLogDetailPage(EventLogModel _elog, string _logname)
		{
			StringTable.Initialize();
			AppInitializer.Initialize();
			logName = string.Empty;
			// ApplyFieldTexts must run after this, because the label fields it reads are created
			// here.
			InitializeComponent();
			ApplyFieldTexts();

			Title = App.loginViewModel.Target;
			_eventLogDetailViewModel = new EventLogDetailViewModel();
			_eventLogDetailViewModel.Elog = _elog;
			NavigationPage.SetBackButtonTitle(this, StringTable.GetString(6558));
			BindingContext = _eventLogDetailViewModel;

		}

		private void ApplyFieldTexts()
		{
			Label[] captions = { captionLabel1, captionLabel2, captionLabel3, captionLabel4, captionLabel5, captionLabel6, captionLabel7, captionLabel8 };
			// The four arrays are parallel by index, and the loop runs over captions.Length, so a
			// shorter key or value array would throw.
			int[] captionKeys = { 11434, 11474, 11528, 11594, 11664, 11722, 11776, 11838 };
			Label[] values = { valueLabel1, valueLabel2, valueLabel3, valueLabel4, valueLabel5, valueLabel6, valueLabel7, valueLabel8 };
			int[] pathKeys = { 11456, 11498, 11558, 11626, 11690, 11746, 11792, 11858 };

			// Parsed once and shared, so every caption gets the same size.
			double captionFontSize = (double)new FontSizeConverter().ConvertFromInvariantString(StringTable.GetString(5530));

			for (int i = 0; i < captions.Length; i++)
			{
				captions[i].Text = StringTable.GetString(captionKeys[i]);
				captions[i].FontSize = captionFontSize;
				values[i].SetBinding(Label.TextProperty, StringTable.GetString(pathKeys[i]));
			}
		}
	}
}
