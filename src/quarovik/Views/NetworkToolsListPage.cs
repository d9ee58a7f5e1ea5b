namespace quarovik.Views
{
    /// <summary>
    /// Id-to-text lookup of the network tool pages. It holds no text: every id answers an empty
    /// string.
    /// </summary>
    public static class NetworkToolsListPage
    {
        public static string GetString(string id)
        {
            return "";
        }
    }
}
