namespace quarovik.Properties
{
    /// <summary>
    /// Texts of the network tools page.
    /// </summary>
    public static class Resources
    {
        public const string PING = "Ping";
        public const string TCPPORTTest = "TCP port test";
        public const string TRACERT = "Tracert";
        public const string NETSTAT = "Netstat";
        public const string NOTE = "Note";
        public const string OK = "OK";
        public const string WMI_DISABLEDSSH = "This tool is not available for a WMI target.";
        public const string NOT_AVAILABLE_SSH = "Netstat is not available for a WMI target.";
        public const string CHECK_INPUTREQUIRED = "Input required.";
        public const string CMD_CONNECTING = "Connecting...";
        public const string CMD_RETRIEVINGDATA = "Retrieving data...";
    }
}
