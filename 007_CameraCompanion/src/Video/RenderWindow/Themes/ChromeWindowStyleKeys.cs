namespace CameraCompanion.Video.RenderWindow.Themes
{
    /// <summary>
    /// Generic string properties.
    /// </summary>
    public static class ChromeWindowStyleKeys
    {
        /// <summary>
        /// Generic window style property.
        /// </summary>
        public static string ChromeWindowStyle
        {
            get { return "ChromeWindowStyle"; }
        }

        public static string ChromeDialogStyle
        {
            get { return "ChromeDialogStyle"; }
        }
    }
}
