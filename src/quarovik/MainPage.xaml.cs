/*
 * Hosts the app's main master-detail screen: the master holds a menu list, and picking an item
 * replaces the detail area with the matching page. The constructor titles the page with the target
 * from the shared login view model, opens the menu and subscribes to menu selection.
 * OnMenuItemSelected then builds the page for the item's Action and hides the menu again.
 */
using System.Threading.Tasks;
using quarovik.ViewModels;
using quarovik.Views;
using Xamarin.Forms;
using UserDialogs = Acr.UserDialogs.UserDialogs;

namespace quarovik
{
    public partial class MainPage : MasterDetailPage
    {
        #region Constructor.

        /// <summary>
        /// Constructor.
        /// </summary>
        public MainPage()
        {
            this.InitializeComponent();
            this.Title = App.loginViewModel.Target;
            this.MasterBehavior = MasterBehavior.Default;
            // Starts with the menu shown, so the user first sees the list of sections.
            this.IsPresented = true;
            this.menuPage.LstMenuItem.ItemSelected += OnMenuItemSelected;
            // Hides the navigation bar of any NavigationPage hosting this page; each detail page
            // gets its own NavigationPage below.
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

        }

        #endregion
        #region Menu Navigation Methods.

        /// <summary>
        /// Opens the page that belongs to the selected menu item.
        /// </summary>
        private async void OnMenuItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing SelectedItem below raises ItemSelected again with null; this guard ends
            // that second call.
            if (e.SelectedItem == null)
                return;

            var item = (HomeModel)e.SelectedItem;
            // Clearing the selection lets the same item be picked again and still fire the event.
            this.menuPage.LstMenuItem.SelectedItem = null;

            // Action values with no matching case leave the screen unchanged.
            switch (item.Action)
            {
                case "ProcessList":
                    // The loading dialog stays up until the using block ends, after the new page
                    // is built. Awaiting the short delay yields to the UI loop so the dialog can
                    // be drawn before page construction runs on the same thread.
                    using (UserDialogs.Instance.Loading("Loading", null, null, true))
                    {
                        await Task.Delay(100);
                        this.Detail = new NavigationPage(new ProcessPage());
                        this.IsPresented = false;
                    }
                    break;

                case "ServiceList":
                    using (UserDialogs.Instance.Loading("Loading", null, null, true))
                    {
                        await Task.Delay(100);
                        this.Detail = new NavigationPage(new ServicePage());
                        this.IsPresented = false;
                    }
                    break;

                case "DriveList":
                    using (UserDialogs.Instance.Loading("Loading", null, null, true))
                    {
                        await Task.Delay(100);
                        this.Detail = new NavigationPage(new DrivePage());
                        this.IsPresented = false;
                    }
                    break;

                case "EventLogList":
                    using (UserDialogs.Instance.Loading("Loading", null, null, true))
                    {
                        await Task.Delay(100);
                        this.Detail = new NavigationPage(new EventLogListPage());
                        this.IsPresented = false;
                    }
                    break;

                case "SystemInfoList":
                    this.Detail = new NavigationPage(new SystemInfoListPage());
                    this.IsPresented = false;
                    break;

                case "PerfmonList":
                    using (UserDialogs.Instance.Loading("Loading", null, null, true))
                    {
                        await Task.Delay(100);
                        var perfmonmodel = new PerfmonViewModel();
                        // The Perfmon page is shown only when GetPerfmon returns true; otherwise
                        // the detail and menu stay as they were.
                        if (perfmonmodel.GetPerfmon() == true)
                        {
                            this.Detail = new NavigationPage(new PerfmonPage(perfmonmodel));
                            this.IsPresented = false;
                        }
                    }
                    break;
                    
                case "TcpipList":
                    this.Detail = new NavigationPage(new NetworkToolListPage());
                    this.IsPresented = false;
                    break;

                case "ReportList":
                    this.Detail = new NavigationPage(new ReportPage());
                    this.IsPresented = false;
                    break;

                case "Target":
                    // Target is pushed on the navigation stack instead of replacing the detail,
                    // and the menu is not closed.
                    await this.Navigation.PushAsync(new TargetPage());
                    break;

                case "Settings":
                    this.Detail = new NavigationPage(new Settings());
                    this.IsPresented = false;
                    break;
            }
        }

        #endregion
    }
}
