/*
 * Shows a list of services and lets the user re-sort it by name, status or warning value, open a
 * detail page for a tapped item, and get the full list back when the search text is cleared. Each
 * sort handler replaces the view model's Services with a new ObservableCollection ordered from the
 * current one. Two flags remember the last name or status direction so the next tap reverses it.
 */
using System;
using System.Linq;
using Acr.UserDialogs;
using ServiceModels;
using ServiceMonitor;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace quarovik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServicePage : ContentPage
    {
        private ServiceListViewModel _viewModel;
        /// <summary>
        /// True means the next name tap sorts descending. Because it starts true, the first tap
        /// gives Z-A.
        /// </summary>
        private bool _sortStateAToZ = true;
        /// <summary>
        /// Set true only after an ascending status sort. Every other sort clears it, so the next
        /// status tap sorts ascending.
        /// </summary>
        private bool _statusSortedAscending;

        public ServicePage()
        {
            InitializeComponent();
            Title = App.loginViewModel.Target;
            _viewModel = new ServiceListViewModel();
            // Gives the bound list an empty collection before BindingContext is set and
            // LoadServices runs.
            _viewModel.Services =  new System.Collections.ObjectModel.ObservableCollection<ServiceViewModel>();
            BindingContext = _viewModel;
            NavigationPage.SetBackButtonTitle(this, "");
            _viewModel.LoadServices();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            SortButton.Text = "Sort A-Z";
        }

        private void SearchBar_TextChanged(Object sender, TextChangedEventArgs e)
        {
            // Only an emptied search bar is handled here. The shown list is replaced with
            // GetAllServices(), and the sort flags are left unchanged.
            if(e.NewTextValue == String.Empty)
            {
                _viewModel.Services = _viewModel.GetAllServices();
            }
        }

        private void AZ_Tapped(Object sender,EventArgs e)
        {
            // Example: with the flag true, one tap orders Z-A and sets it false, and the next tap
            // orders A-Z and sets it true again.
            if (_sortStateAToZ)
            {
                // Sorts whatever Services currently holds, so it works on the list as it is now
                // shown.
                _viewModel.Services = new System.Collections.ObjectModel.ObservableCollection<ServiceViewModel>(_viewModel.Services.OrderByDescending(x => x.DisplayName));
                _sortStateAToZ = false;
                _statusSortedAscending = false;
                SortButton.Text = "Sort Z-A";
                SearchButton.Text = "Sort Run";
            }
            else
            {
                _viewModel.Services = new System.Collections.ObjectModel.ObservableCollection<ServiceViewModel>(_viewModel.Services.OrderBy(x => x.DisplayName));
                _sortStateAToZ = true;
                _statusSortedAscending = false;
                SortButton.Text = "Sort A-Z";
                SearchButton.Text = "Sort Run";
            }
        }

        private void Status_Tapped(Object sender, EventArgs e)
        {
            // Example: the first tap orders by Status ascending and sets the flag, and the second
            // orders descending and clears it.
            if (_statusSortedAscending)
            {
                _viewModel.Services = new System.Collections.ObjectModel.ObservableCollection<ServiceViewModel>(_viewModel.Services.OrderByDescending(x => x.Status));
                _sortStateAToZ = false;
                _statusSortedAscending = false;
                SortButton.Text = "Sort Name";
                SearchButton.Text = "Status Z-A";
            }
            else
            {
                _viewModel.Services = new System.Collections.ObjectModel.ObservableCollection<ServiceViewModel>(_viewModel.Services.OrderBy(x => x.Status));
                _sortStateAToZ = false;
                _statusSortedAscending = true;
                SortButton.Text = "Sort Name";
                SearchButton.Text = "Status A-Z";
            }
        }

        private void DetailPage_Disappearing(Object sender, EventArgs e)
        {
            // Clearing the selection lets the same item be chosen again later. It also raises
            // SelectionChanged with an empty selection.
            ServiceCollectionView.SelectedItem = null;
        }

        private void CollectionView_SelectionChanged(Object sender, SelectionChangedEventArgs e)
        {
            // Skips the empty selection raised when SelectedItem is reset to null.
            if (e.CurrentSelection.Count != 0)
            {
                var service = (ServiceViewModel)e.CurrentSelection[0];
                if (service != null && !String.IsNullOrEmpty(service.DisplayName))
                {
                    // The detail page receives Name, even though the check above tests
                    // DisplayName.
                    var detailPage = new ServiceDetailPage(service.Name);
                    detailPage.Disappearing += DetailPage_Disappearing;
                    Application.Current.MainPage.Navigation.PushAsync(detailPage);
                }
            }
        }

        private async void WarningImage_Tapped(Object sender,EventArgs e)
        {
            // Only shows a five-second "Reloaded" toast at the bottom of the screen.
            var toast = new ToastConfig("Reloaded");
            toast.Duration = TimeSpan.FromSeconds(5);
            toast.Position = ToastPosition.Bottom;
            UserDialogs.Instance.Toast(toast);
        }

        private void WarningButton_Clicked(Object sender, EventArgs e)
        {
            // Orders by YellWarn descending and clears both flags, so the next name or status tap
            // sorts ascending.
            _viewModel.Services = new System.Collections.ObjectModel.ObservableCollection<ServiceViewModel>(_viewModel.Services.OrderByDescending(x => x.YellWarn));
            _sortStateAToZ = false;
            _statusSortedAscending = false;
        }
    }
}
