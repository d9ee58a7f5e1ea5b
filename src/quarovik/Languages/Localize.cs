namespace quarovik.Languages
{
    /// <summary>
    /// Texts of the file system page.
    /// </summary>
    public static class Localize
    {
        public const string Back = "Back";
        public const string Cancel = "Cancel";
        public const string Delete = "Delete";
        public const string Deleted = "Done";
        public const string Device = "Device";
        public const string Info = "Info";
        public const string No = "No";
        public const string Ok = "OK";
        public const string Rename = "Rename";
        public const string Select = "Select";
        public const string Yes = "Yes";
        public const string demomode = "This is not possible in the demo version.";
        public const string operationnotpossible = "This operation is not possible on this target.";
        public const string renamethisfile = "New name for this file";
        public const string sureToDelete = "Are you sure you want to delete this file?";
        public const string wrongfolder = "A folder cannot be deleted.";
    }
}
