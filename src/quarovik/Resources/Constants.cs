namespace quarovik
{
    /// <summary>
    /// Menu names and the alert texts of the drive and file views.
    /// </summary>
    public static class Constants
    {
        public const string REMOVE = "Remove";
        public const string COPY = "Copy";
        public const string MOVE = "Move";
        public const string DOWNLOAD = "Download";
        public const string UPLOAD = "Upload";
        public const string LISTDIRECTORIES = "List directories";
        public const string LISTDRIVE = "List drives";
        public const string LISTPROCESSES = "List processes";
        public const string ABOUT = "About";
        public const string LOGOUT = "Logout";

        public const string ALERT_INVALID_LIST = "The target returned an invalid list.";
        public const string ALERT_EMPTY_DRIVE = "The drive is empty.";
        public const string ALERT_ARGUMENT_NULL = "A required value is missing.";
        public const string ALERT_ERROR = "An error occurred.";
    }
}
