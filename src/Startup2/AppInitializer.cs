namespace Startup2
{
    /// <summary>
    /// Sets up the string table before a page reads it; the table holds no text, so there is
    /// nothing to set up.
    /// </summary>
    public static class AppInitializer
    {
        public static void Initialize()
        {
        }
    }
}
