namespace quarovik
{
    /// <summary>
    /// Texts of the event log pages.
    /// </summary>
    public static class Strings
    {
        public const string BackButtonTitleSettings = "Back";
        public const string LabelLogEntity = "Log entries";
    }
}
