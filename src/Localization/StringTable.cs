namespace Localization
{
    /// <summary>
    /// The app's id-to-text table. It holds no text: every id answers an empty string.
    /// </summary>
    public static class StringTable
    {
        public static string GetString(int id)
        {
            return "";
        }

        public static void Initialize()
        {
        }

        public static void InitializeStatics()
        {
        }
    }
}
