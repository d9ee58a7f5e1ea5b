/*
 * Holds the event log screen's filter and paging state and loads one page of entries through
 * DL.GetElogs. Most filter values live in AppSettings, so they outlast this object. The level, id
 * and message toggles rebuild filterElog through SetFilter on every change. GetElog reads the
 * lastRecordElog cursor and the backPage flag, which the page sets before each paging call, and
 * replaces Elogs with the fetched page.
 */
using System;
using System.Collections.Generic;
using Acr.UserDialogs;
using quarovik.Helpers;
using quarovik.Models;
using quarovik.Services;

namespace quarovik.ViewModels
{
    public class EventLogViewModel : BaseViewModel
    { 
        /// <summary>
        /// Cleared in place at the start of GetElog and replaced when a fetch runs, so a caller
        /// still holding the old instance sees it emptied.
        /// </summary>
        public List<EventLogModel> Elogs { get; set; }

        /// <summary>
        /// Paging cursor as a Recordid string; null or empty means the first page, otherwise
        /// GetElog reads it with int.Parse.
        /// </summary>
        public String lastRecordElog
        {
            get { return AppSettings.lastRecordElog; }
            set { AppSettings.lastRecordElog = value; }
        }


        public String startDateElog
        {
            get 
            {
                // With no stored date the range shows today as yyyy-MM-dd, and nothing is written
                // back. GetElog reads AppSettings directly, so this fallback reaches only readers
                // of the property.
                if (String.IsNullOrEmpty(AppSettings.startDateElog))
                {
                    return DateTime.Now.ToString("yyyy-MM-dd");
                }
                else
                {
                    return AppSettings.startDateElog;
                }
                 
            }
            set { AppSettings.startDateElog = value; }
        }

        public String endDateElog
        {
            get 
            {
                // Falls back to today like startDateElog, so an unset range reads as a single day.
                if (String.IsNullOrEmpty(AppSettings.endDateElog))
                {
                    return DateTime.Now.ToString("yyyy-MM-dd");
                }
                else
                {
                    return AppSettings.endDateElog;

                }
                
            }
            set { AppSettings.endDateElog = value; }
        }

        public String filterElog
        {
            get 
            {
                // Null becomes an empty string, so bindings never receive null.
                if (String.IsNullOrEmpty(AppSettings.filterElog))
                {
                    return "";
                }
                else
                {
                    return AppSettings.filterElog;

                }
            }
            set { AppSettings.filterElog = value; }
        }

        public String valueElog
        {
            get 
            {
                if (String.IsNullOrEmpty(AppSettings.valueElog))
                {
                    // Label of the range choice when none has been stored.
                    return "Last 24 Hours";
                }
                else
                {
                    return AppSettings.valueElog;

                }
            }
            set { AppSettings.valueElog = value; }
        }

        /// <summary>
        /// The filter hint while no filter is set, else empty; GetElog sets it.
        /// </summary>
        public string Label
        {
            get { return _label; }
            set { SetProperty(ref _label, value); }
        }
        private string _label;


        public bool backPage
        {
            get { return AppSettings.backPageElog; }
            set { AppSettings.backPageElog = value; }
        }

        public bool _evntNormal;
        public bool evntNormal
        {
            get
            {
                return _evntNormal;
            }
            set
            {
                _evntNormal = value;
            }
        }


        /// <summary>
        /// The filter's start and end, kept in AppSettings as startDateElog and endDateElog.
        /// </summary>
        public DateTime startDate
        {
            // DateTime.Parse accepts both the yyyy-MM-dd fallback and the sortable form the setter
            // writes; a malformed stored string throws FormatException.
            get { return DateTime.Parse(startDateElog); }
            // The s format (yyyy-MM-ddTHH:mm:ss) keeps the time of day along with the date.
            set { startDateElog = value.ToString("s"); }
        }

        public DateTime endDate
        {
            get { return DateTime.Parse(endDateElog); }
            set { endDateElog = value.ToString("s"); }
        }

        // The filter's choices, kept while the app runs like filterElog, which each change rewrites.
        static bool _evntTypeInfo, _evntTypeCrit, _evntTypeErr, _evntTypeWarn, _evntTypeVerb, _evntTypeAuditSuccess, _evntTypeAuditFailure;
        static string _evntIdString, _evntMsgString;
        /// <summary>
        /// Each setter rewrites filterElog at once, so a toggle changes the very next GetElog
        /// query.
        /// </summary>
        public bool evntTypeInfo { get { return _evntTypeInfo; } set { _evntTypeInfo = value; SetFilter(); } }
        public bool evntTypeCrit { get { return _evntTypeCrit; } set { _evntTypeCrit = value; SetFilter(); } }
        public bool evntTypeErr { get { return _evntTypeErr; } set { _evntTypeErr = value; SetFilter(); } }
        public bool evntTypeWarn { get { return _evntTypeWarn; } set { _evntTypeWarn = value; SetFilter(); } }
        public bool evntTypeVerb { get { return _evntTypeVerb; } set { _evntTypeVerb = value; SetFilter(); } }
        public bool evntTypeAuditSuccess { get { return _evntTypeAuditSuccess; } set { _evntTypeAuditSuccess = value; SetFilter(); } }
        public bool evntTypeAuditFailure { get { return _evntTypeAuditFailure; } set { _evntTypeAuditFailure = value; SetFilter(); } }
        public string evntIdString { get { return _evntIdString; } set { _evntIdString = value; SetFilter(); } }
        public string evntMsgString { get { return _evntMsgString; } set { _evntMsgString = value; SetFilter(); } }

        /// <summary>
        /// Writes the chosen levels, event id and message as one condition on the entry (any chosen
        /// level, and the id, and the message part); empty when nothing is chosen.
        /// </summary>
        void SetFilter()
        {
            // Levels are added in this fixed order whatever order they were toggled in; Error and
            // Critical chosen give ($_.Level -eq 'Critical' -or $_.Level -eq 'Error').
            List<String> levels = new List<String>();
            if (evntTypeCrit) levels.Add("$_.Level -eq 'Critical'");
            if (evntTypeErr) levels.Add("$_.Level -eq 'Error'");
            if (evntTypeWarn) levels.Add("$_.Level -eq 'Warning'");
            if (evntTypeVerb) levels.Add("$_.Level -eq 'Verbose'");
            if (evntTypeInfo) levels.Add("$_.Level -eq 'Information'");
            if (evntTypeAuditSuccess) levels.Add("$_.Level -eq 'Audit Success'");
            if (evntTypeAuditFailure) levels.Add("$_.Level -eq 'Audit Failure'");

            List<String> filter = new List<String>();
            // Brackets keep the -or group together when -and joins it to the id and message parts.
            if (levels.Count > 0)
                filter.Add("(" + String.Join(" -or ", levels) + ")");
            if (!String.IsNullOrEmpty(evntIdString))
                filter.Add("$_.Id -eq '" + evntIdString.Replace("'", "''") + "'");
            if (!String.IsNullOrEmpty(evntMsgString))
                filter.Add("$_.Message -like '*" + evntMsgString.Replace("'", "''") + "*'");
            // With nothing chosen the join yields an empty string, which GetElog treats as no
            // filter and sends as null.
            filterElog = String.Join(" -and ", filter);
        }


        /// <summary>
        /// Width of the requested range once a cursor is set; the page sets it to 50. The first
        /// page always spans 0 to 25.
        /// </summary>
        public int pageSize { get; set; }


        /// <summary>
        /// Loads one page for logName into Elogs from the stored dates, filter and cursor. It runs
        /// synchronously, so the page wraps its paging calls in a loading dialog.
        /// </summary>
        public void GetElog(String logName)
        {
            Elogs.Clear();


            //hide filter label if filter not set
            if (String.IsNullOrEmpty(AppSettings.filterElog))

                Label = "Click to set a Filter, i.e. Event Logs with Error:(Critical) OR Source:(Web server)";
            else
                Label = "";

            //cursor off
            IsBusy = true;
          

            // A fresh ProductsViewModel is made only to read productNumberPro; when that is an
            // empty string no fetch runs and Elogs stays cleared.
            var productViewModel = new ProductsViewModel();

            int recordEventLogFrom = 0;
            int recordEventLogTo = 25;
            if (productViewModel.productNumberPro != "")
            {
                // No cursor: the first page, records 0 to 25, is requested.
                if (((AppSettings.lastRecordElog == "") || (AppSettings.lastRecordElog == null)))
                {
                    if (String.IsNullOrEmpty(AppSettings.filterElog))
                    {

                        // The end date is passed before the start date, the same order as in every
                        // call here.
                        Elogs = DL.GetElogs(productViewModel.productNumberPro, AppSettings.endDateElog, AppSettings.startDateElog, logName, null, recordEventLogFrom, recordEventLogTo);

                    }
                    else
                    {
                        Elogs = DL.GetElogs(productViewModel.productNumberPro, AppSettings.endDateElog, AppSettings.startDateElog, logName, AppSettings.filterElog, recordEventLogFrom, recordEventLogTo);

                    }
                }
                else
                {
                    // Both directions compute the same range, since the page already puts the
                    // direction into the cursor. For example, cursor 120 with pageSize 50 requests
                    // 120 to 170.
                    if (AppSettings.backPageElog) 
                    {
                        // int.Parse throws FormatException if the stored cursor is not a number.
                        recordEventLogFrom = int.Parse(AppSettings.lastRecordElog);
                        recordEventLogTo = recordEventLogFrom + pageSize;
                    
                    }
                    else
                    {
                        recordEventLogFrom = int.Parse(AppSettings.lastRecordElog);
                        recordEventLogTo = recordEventLogFrom + pageSize;
                    }
                


                    // An empty filter goes out as null rather than as an empty string.
                    if (String.IsNullOrEmpty(AppSettings.filterElog))
                    {
                        Elogs = DL.GetElogs(productViewModel.productNumberPro, AppSettings.endDateElog, AppSettings.startDateElog, logName, null,recordEventLogFrom,recordEventLogTo);

                    }
                    else
                    {
                        Elogs = DL.GetElogs(productViewModel.productNumberPro, AppSettings.endDateElog, AppSettings.startDateElog, logName,AppSettings.filterElog, recordEventLogFrom, recordEventLogTo);

                    }

                }





            }






            //cursor on
            IsBusy = false;
        }





        /// <summary>
        /// Returns the message text of one entry by record id and log name, straight from
        /// DL.GetEntryMessage.
        /// </summary>
        public String GetEntityInstanceFields(String recordId, String logName)
        {
            return DL.GetEntryMessage(recordId, logName);
        }


    }
}
