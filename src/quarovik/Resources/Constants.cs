namespace quarovik
{
    /// <summary>
    /// Menu names and the alert texts of the drive and file views.
    /// </summary>
    public static class Constants
    {
        public const string LISTSERVICES = "List services";
        public const string LISTDRIVE = "List drives";
        public const string LISTPROCESSES = "List processes";
        public const string LISTEVENTLOGS = "Event logs";
        public const string SYSTEMINFO = "System information";
        public const string PERFMON = "Performance";
        public const string NETWORKTOOLS = "Network tools";
        public const string REPORTS = "Reports";
        public const string TARGET = "Target";
        public const string SETTINGS = "Settings";

        public const string ALERT_INVALID_LIST = "The target returned an invalid list.";
        public const string ALERT_EMPTY_DRIVE = "The drive is empty.";
        public const string ALERT_ARGUMENT_NULL = "A required value is missing.";
        public const string ALERT_ERROR = "An error occurred.";
    }
}
