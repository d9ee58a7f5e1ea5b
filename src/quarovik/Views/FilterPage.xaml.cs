/*
 * Modal page for editing the event log view model's filter: date range, event type flags, event id
 * text and message text. The constructor copies the model's values into the controls. OnAppearing
 * enables only the type checkboxes that fit the current log. OnApply writes every control back
 * into the model, hands the model to EventLogPage and closes the modal.
 */
using System;
using quarovik.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace quarovik.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilterPage : ContentPage
    {
        private EventLogViewModel _viewMd;
        private string _logName = "";

        public FilterPage(EventLogViewModel viewModel, string logName)
        {
            InitializeComponent();
            
            Title = App.loginViewModel.Target;
            _logName = logName;

            _viewMd = viewModel;

            // The model's single DateTime is split across two controls: the date picker gets the
            // day and the time picker gets the time of day.
            startPicker.Date = _viewMd.startDate;
            startTimePicker.Time = _viewMd.startDate.TimeOfDay;

            endPicker.Date = _viewMd.endDate;
            endTimePicker.Time = _viewMd.endDate.TimeOfDay;

            infoCheck.IsChecked = viewModel.evntTypeInfo;
            critCheck.IsChecked = viewModel.evntTypeCrit;
            errorCheck.IsChecked = viewModel.evntTypeErr;
            verboseCheck.IsChecked = viewModel.evntTypeVerb;
            auditSuccessCheck.IsChecked = viewModel.evntTypeAuditSuccess;
            auditFailureCheck.IsChecked = viewModel.evntTypeAuditFailure;
            wrnCheck.IsChecked = viewModel.evntTypeWarn;

            // Null strings leave the entries untouched, so they keep whatever text the XAML gives
            // them.
            if (viewModel.evntIdString != null)
                idEntry.Text = _viewMd.evntIdString;

            if (viewModel.evntMsgString != null)
                msgEntry.Text = _viewMd.evntMsgString;

            // These two fields are reset as soon as the page is built, so they stay changed even
            // if the user cancels.
            _viewMd.evntNormal = false;
            _viewMd.lastRecordElog = "";

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Exact, case-sensitive match on the log name passed to the constructor.
            if (_logName == "Security")
            {
                //disable the type selection switches (Security event log only uses Failure and Success event types)
                infoCheck.IsEnabled = false;
                critCheck.IsEnabled = false;
                wrnCheck.IsEnabled = false;
                verboseCheck.IsEnabled = false;
                errorCheck.IsEnabled = false;

                infoLabel.TextColor = Color.Gray;
                wrnLbl.TextColor = Color.Gray;
                errLabel.TextColor = Color.Gray;
                crtLabel.TextColor = Color.Gray;
                verbLabel.TextColor = Color.Gray;

            }
            else
            {
                // Disabled checkboxes keep their checked state, so OnApply writes the audit flags
                // back unchanged.
                auditFailureCheck.IsEnabled = false;
                auditSuccessCheck.IsEnabled = false;
                successlbl.TextColor = Color.Gray;
                failureLabel.TextColor = Color.Gray;
            }

        }
        private void OnApply(object s, EventArgs ea)
        {
            _viewMd.evntTypeInfo = infoCheck.IsChecked;
            _viewMd.evntTypeVerb = verboseCheck.IsChecked;
            _viewMd.evntTypeCrit = critCheck.IsChecked;
            _viewMd.evntTypeWarn = wrnCheck.IsChecked;
            _viewMd.evntTypeErr = errorCheck.IsChecked;
            _viewMd.evntIdString = idEntry.Text;
            _viewMd.evntMsgString = msgEntry.Text;
            _viewMd.evntTypeAuditSuccess = auditSuccessCheck.IsChecked;
            _viewMd.evntTypeAuditFailure = auditFailureCheck.IsChecked;
            _viewMd.startDate = startPicker.Date;
            // Recombines the day and the time of day: a picked day (midnight) plus 14:30 gives
            // that day at 14:30. Taking .Date first drops any time part the picker's value
            // carries.
            _viewMd.startDate = _viewMd.startDate.Date + startTimePicker.Time;
            _viewMd.endDate = endPicker.Date;
            _viewMd.endDate = _viewMd.endDate.Date + endTimePicker.Time;

            EventLogPage.ViewModel = _viewMd;
            // The pop is not awaited, so the handler returns before the modal has closed.
            Application.Current.MainPage.Navigation.PopModalAsync();

        }

        private void OnCancel(object s, EventArgs ea)
        {
            Application.Current.MainPage.Navigation.PopModalAsync();

        }

        void OnInfoChange(object s, CheckedChangedEventArgs e)
        {
        }

        void OnFailureChange(object s, CheckedChangedEventArgs e)
        {
        }
    }
}
