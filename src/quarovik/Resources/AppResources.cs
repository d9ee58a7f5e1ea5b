namespace quarovik
{
    /// <summary>
    /// Alert texts of the system information collectors, and the field name each of their
    /// parsers finds at the start of a record's first line.
    /// </summary>
    public static class AppResources
    {
        public const string Error = "Error";
        public const string ExecuteError = "The command could not be executed on the target.";
        public const string OK = "OK";
        public const string ResultEmpty = "The target returned no data.";
        public const string ResultEmptyVar = "The target returned no data for this query.";
        public const string UnknownError = "An unknown error occurred.";

        // Record markers: each record's first line starts with its first selected field.
        public const string DriveType = "DeviceID";
        public const string IPAddress = "IPAddress";
        public const string AccountType = "Name";
    }
}
