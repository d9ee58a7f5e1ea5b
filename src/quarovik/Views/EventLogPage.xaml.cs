/*
 * Shows one page of an event log in a list, with Next and Previous buttons for paging and a button
 * that opens a filter page. It keeps one static EventLogViewModel, which it also hands to
 * FilterPage, so filter changes made there show when this page reloads in OnAppearing. Paging sets
 * the view model's lastRecordElog cursor and backPage flag before calling GetElog. When the new
 * request returns nothing, it restores the page that was shown before.
 */
using System;
using System.Collections.Generic;
using Acr.UserDialogs;
using quarovik.Models;
using quarovik.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace quarovik.Views
{
    // Learn more about making custom code visible in the Xamarin.Forms previewer
    // by visiting https://aka.ms/xamarinforms-previewer
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventLogPage : ContentPage
    {
        /// <summary>
        /// Static: each new EventLogPage replaces this shared instance.
        /// </summary>
        public static EventLogViewModel ViewModel;
        public String LogName;

        public EventLogPage(string logName)
        {

            InitializeComponent();

            Title = App.loginViewModel.Target;

            ViewModel = new EventLogViewModel();
            // GetElog clears Elogs before fetching, so a list must exist before the first call.
            ViewModel.Elogs = new List<EventLogModel>();
            ViewModel.evntNormal = true;
            // Next and Previous move the range by this many records.
            ViewModel.pageSize = 50;

            LogName = logName;

            ViewModel.GetElog(LogName);

            BindingContext = ViewModel;
            NavigationPage.SetBackButtonTitle(this, String.Empty);       //back button title



        }

        protected override void OnAppearing()
        {
            base.OnAppearing();


            // Reloads on every appearance, including a return from FilterPage or the detail page,
            // so a changed filter or range takes effect.
            ViewModel.GetElog(LogName);
            listEnt.ItemsSource = ViewModel.Elogs;

            // A blank placeholder has no Recordid, so onEntityClicked ignores the selection event
            // it raises and opens no detail page.
            listEnt.SelectedItem = new EventLogModel();

        }


        private void onEntityClicked(object sender, SelectedItemChangedEventArgs e)
        {
            EventLogModel elogModel = (EventLogModel)e.SelectedItem;
            // Entries without a Recordid, such as the placeholder selection, open nothing.
            if (elogModel != null && !String.IsNullOrEmpty(elogModel.Recordid))
            {

                Application.Current.MainPage.Navigation.PushAsync(new EventLogDetailPage(elogModel,LogName));

            }
        }


        private void OnFilterClicked(object sender, EventArgs e)
        {


            Application.Current.MainPage.Navigation.PushModalAsync(new FilterPage(ViewModel,LogName));


        }

        private async void OnLoadMoreClicked(object sender, EventArgs e)
        {
            IProgressDialog progressDialog = UserDialogs.Instance.Loading("Loading");
            try
            {
                // Gives the UI thread a turn to draw the loading dialog before the synchronous
                // GetElog holds it.
                await System.Threading.Tasks.Task.Delay(100);

                btnPrev.IsEnabled = true;
                btnNext.IsEnabled = true;

                ViewModel.backPage = false;
                // An empty page has no entry to page on from: Next is disabled and the view stays.
                if (ViewModel.Elogs.Count == 0)
                {
                    btnNext.IsEnabled = false;
                    return;
                }
                // Copied before GetElog, because GetElog clears the current list in place.
                var copyList = new List<EventLogModel>(ViewModel.Elogs);
                // The cursor is the Recordid of the last shown entry.
                ViewModel.lastRecordElog = ViewModel.Elogs[ViewModel.Elogs.Count - 1].Recordid;
                ViewModel.GetElog(LogName);

                // Past the end: the previous page and its cursor come back, and Next is disabled.
                if (ViewModel.Elogs.Count == 0)
                {
                    btnNext.IsEnabled = false;
                    ViewModel.Elogs = copyList;
                    ViewModel.lastRecordElog = ViewModel.Elogs[ViewModel.Elogs.Count - 1].Recordid;
                }
                listEnt.ItemsSource = ViewModel.Elogs;
                listEnt.SelectedItem = new EventLogModel();
            }
            finally
            {
                // Also runs on the early return, so the dialog closes on every path.
                progressDialog.Dispose();
            }
        }

        private async void OnPreviousClicked(object sender, EventArgs e)
        {
            IProgressDialog progressDialog = UserDialogs.Instance.Loading("Loading");
            try
            {
                await System.Threading.Tasks.Task.Delay(100);

                btnPrev.IsEnabled = true;
                btnNext.IsEnabled = true;

                ViewModel.backPage = true;
                // Nothing shown to page back from: Previous is disabled and the view stays.
                if (ViewModel.Elogs.Count == 0)
                {
                    btnPrev.IsEnabled = false;
                    return;
                }
                var copyList = new List<EventLogModel>(ViewModel.Elogs);
                // Steps back one page from the first shown entry. For example, first Recordid 120
                // with pageSize 50 sets the cursor to 70, so GetElog requests 70 to 120. Throws if
                // the Recordid is not a number.
                ViewModel.lastRecordElog = (int.Parse(ViewModel.Elogs[0].Recordid) - ViewModel.pageSize).ToString();
                ViewModel.GetElog(LogName);

                // Nothing before this point: the shown page is restored and Previous is disabled.
                if (ViewModel.Elogs.Count == 0)
                {
                    ViewModel.Elogs = copyList;
                    btnPrev.IsEnabled = false;
                    ViewModel.lastRecordElog = (int.Parse(ViewModel.Elogs[0].Recordid) - ViewModel.pageSize).ToString();
                }
                listEnt.ItemsSource = ViewModel.Elogs;
                listEnt.SelectedItem = new EventLogModel();
            }
            finally
            {
                progressDialog.Dispose();
            }

        }
    }
}
