namespace CameraCompanion.Common.BrowserDialog.Private
{
    internal partial class ShowBrowserDialog
    {
        /// <summary>
        /// Code-behind holding only the generated initialisation; the view model drives the dialog.
        /// </summary>
        public ShowBrowserDialog()
        {
            InitializeComponent();
        }
    }
}
