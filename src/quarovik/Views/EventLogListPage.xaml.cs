/*
 * Shows event logs for the current login target and opens the selected log's page; the constructor
 * fills the view model and binds the list, and selection drives navigation.
 */
using Acr.UserDialogs;
using quarovik.Models;
using quarovik.Views;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace quarovik.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EventLogListPage : ContentPage
	{
        quarovik.ViewModels.EventLogListViewModel _viewModel;

        public EventLogListPage ()
        {
			InitializeComponent ();

            Title = App.loginViewModel.Target;
            _viewModel = new quarovik.ViewModels.EventLogListViewModel();
            _viewModel.Elogs = new List<EventLogListModel>();
            BindingContext = _viewModel;

            NavigationPage.SetBackButtonTitle(this, Strings.BackButtonTitleSettings);

            _viewModel.GetElog();

            // The list is bound to whatever Elogs refers to once GetElog returns.
            _list.ItemsSource = _viewModel.Elogs;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Replacing the selection with a fresh model makes tapping the same row again a
            // selection change, so ItemSelected fires again.
            _list.SelectedItem = new EventLogListModel();
        }

        private async void _list_ItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            var item = (EventLogListModel)args.SelectedItem;
            if (item == null || string.IsNullOrEmpty(item.LogName))
                return;

            // The loading indicator stays up until the push completes, and disposing it closes it.
            using (UserDialogs.Instance.Loading("", null, null, true, null))
            {
                // The 100 ms pause lets the UI draw the indicator before EventLogPage is built.
                await Task.Delay(100);

                await Application.Current.MainPage.Navigation.PushAsync(new EventLogPage(item.LogName));
            }
        }
    }
}
