namespace CameraCompanion.Common.UI.Progress
{
    internal partial class ErrorDialogExtended
    {
        /// <summary>
        /// Code-behind holding only the generated initialisation; the view model drives the dialog.
        /// </summary>
        public ErrorDialogExtended()
        {
            InitializeComponent();
        }
    }
}
