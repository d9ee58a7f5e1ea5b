namespace quarovik.Helpers
{
    /// <summary>
    /// Event log paging cursor, dates and filter, kept while the app runs.
    /// </summary>
    public static class AppSettings
    {
        public static string lastRecordElog { get; set; }
        public static string startDateElog { get; set; }
        public static string endDateElog { get; set; }
        public static string filterElog { get; set; }
        public static string valueElog { get; set; }
        public static bool backPageElog { get; set; }
    }
}
