/*
 * Shows the processes of the current login target in a list that the user can re-sort by name,
 * PID, PM or CPU by tapping header buttons. Each sort replaces the view model's Processes
 * collection with a newly ordered copy, and four flags plus the button labels record which column
 * is active and in which direction. Emptying the bound text entry reloads the full list from the
 * view model. Selecting a row pushes a detail page for that process ID, and the selection is
 * cleared when that page disappears.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ProcessMonitor;
using Parsing;
using Xamarin.Essentials;
using System.Collections.ObjectModel;
using Acr.UserDialogs;

namespace quarovik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProcessPage : ContentPage
    {
        /// <summary>
        /// Set as BindingContext, so its Processes collection is what the list displays.
        /// </summary>
        ProcessListViewModel _model;

        /// <summary>
        /// At most one of these four flags is true, and it marks the column last sorted ascending.
        /// Every handler assigns all four, so tapping a column whose flag is false sorts it
        /// ascending, and tapping one whose flag is true sorts it descending. Name starts true, so
        /// the first tap on the name button sorts descending.
        /// </summary>
        bool isAsceding = true;
        bool isPM = false;
        bool isCPU = false;
        bool isSortByID = false;

        public ProcessPage()
        {
            InitializeComponent();
            isAsceding = true;
            _model = new ProcessListViewModel();
            // An empty collection is assigned before BindingContext is set, so the list starts
            // bound to an empty source.
            _model.Processes = new ObservableCollection<ProcessStats>();
            BindingContext = _model;
            NavigationPage.SetBackButtonTitle(this, "Back");
            // The title comes from the shared login view model's Target.
            this.Title = App.loginViewModel.Target;
            _model.LoadProcesses();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance, including each return from a detail page.
            UserDialogs.Instance.Toast(new ToastConfig("Use the \"⋮\" option on the top right to browse multiple hosts.") { Duration = TimeSpan.FromSeconds(3), Position = ToastPosition.Bottom });

            // This label matches the initial isAsceding value of true.
            SButtonP.Text = "↑ Process";
        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Only an empty value restores the full list; non-empty text is not handled in this
            // method.
            if (e.NewTextValue == string.Empty)
                _model.Processes = _model.GetAllProcesses();
        }

        void SButtonP_Clicked(object sender, EventArgs e)
        {
            if (isAsceding)
            {
                // This reorders the collection's current contents, so any filtering already
                // applied to it is kept.
                _model.Processes = new ObservableCollection<ProcessStats>(_model.Processes.OrderByDescending(x => x.Name));
                isAsceding = false;
                isSortByID = false;
                isPM = false;
                isCPU = false;
                SButtonP.Text = "↓ Process";
                NButtonP.Text = "PID";
                PButt.Text = "PM";
                CButt.Text = "CPU";
                return;
            }
            _model.Processes = new ObservableCollection<ProcessStats>(_model.Processes.OrderBy(x => x.Name));
            isAsceding = true;
            isSortByID = false;
            isPM = false;
            isCPU = false;
            SButtonP.Text = "↑ Process";
            NButtonP.Text = "PID";
            PButt.Text = "PM";
            CButt.Text = "CPU";
        }

        void PButt_Clicked(object sender, EventArgs e)
        {
            if (isPM)
            {
                // PM is parsed as a number, so "3" sorts before "12.5", unlike string order.
                // Double.Parse uses the current culture and throws FormatException on a
                // non-numeric value.
                _model.Processes = new ObservableCollection<ProcessStats>(_model.Processes.OrderByDescending(x => Double.Parse(x.PM)));
                isAsceding = false;
                isSortByID = false;
                isPM = false;
                isCPU = false;
                SButtonP.Text = "Process";
                NButtonP.Text = "PID";
                PButt.Text = "↓ PM";
                CButt.Text = "CPU";
                return;
            }
            _model.Processes = new ObservableCollection<ProcessStats>(_model.Processes.OrderBy(x => Double.Parse(x.PM)));
            isAsceding = false;
            isSortByID = false;
            isPM = true;
            isCPU = false;
            SButtonP.Text = "Process";
            NButtonP.Text = "PID";
            PButt.Text = "↑ PM";
            CButt.Text = "CPU";
        }

        void CButt_Clicked(object sender, EventArgs e)
        {
            if (isCPU)
            {
                // The same rules apply to CPU as to PM: numeric order, culture-dependent parsing,
                // and an exception on non-numeric text.
                _model.Processes = new ObservableCollection<ProcessStats>(_model.Processes.OrderByDescending(x => Double.Parse(x.CPU)));
                isAsceding = false;
                isSortByID = false;
                isPM = false;
                isCPU = false;
                SButtonP.Text = "Process";
                NButtonP.Text = "PID";
                PButt.Text = "PM";
                CButt.Text = "↓ CPU";
                return;
            }
            _model.Processes = new ObservableCollection<ProcessStats>(_model.Processes.OrderBy(x => Double.Parse(x.CPU)));
            isAsceding = false;
            isSortByID = false;
            isPM = false;
            isCPU = true;
            SButtonP.Text = "Process";
            NButtonP.Text = "PID";
            PButt.Text = "PM";
            CButt.Text = "↑ CPU";
        }

        void SButtonPID_Clicked(object sender, EventArgs e)
        {
            if (isSortByID)
            {
                // The ID is parsed with int.Parse, so "9" sorts before "100". An ID that is not an
                // integer throws.
                _model.Processes = new ObservableCollection<ProcessStats>(_model.Processes.OrderByDescending(x => int.Parse(x.ID)));
                isAsceding = false;
                isSortByID = false;
                isPM = false;
                isCPU = false;
                SButtonP.Text = "Process";
                NButtonP.Text = "↓ PID";
                PButt.Text = "PM";
                CButt.Text = "CPU";
                return;
            }
            _model.Processes = new ObservableCollection<ProcessStats>(_model.Processes.OrderBy(x => int.Parse(x.ID)));
            isAsceding = false;
            isSortByID = true;
            isPM = false;
            isCPU = false;
            SButtonP.Text = "Process";
            NButtonP.Text = "↑ PID";
            PButt.Text = "PM";
            CButt.Text = "CPU";
        }

        void OnDetailDisappearing(object sender, EventArgs e)
        {
            // Clearing the selection lets the same row raise SelectionChanged again when it is
            // tapped next.
            ProcessCollection.SelectedItem = null;
        }

        void CollectionView_SelectionChanged(object sender, Xamarin.Forms.SelectionChangedEventArgs e)
        {
            // Setting SelectedItem to null raises this event with an empty selection, and this
            // check ignores that case.
            if (e.CurrentSelection.Count != 0)
            {
                ProcessStats process = (ProcessStats)e.CurrentSelection[0];
                if (process != null && !string.IsNullOrEmpty(process.ID))
                {
                    ProcessDetailPage detailView = new ProcessDetailPage(process.ID);
                    // Attached to each new detail page, so the selection is reset when the user
                    // leaves it.
                    detailView.Disappearing += OnDetailDisappearing;
                    // PushAsync is not awaited.
                    Application.Current.MainPage.Navigation.PushAsync(detailView);
                }
            }
        }
    }
}
