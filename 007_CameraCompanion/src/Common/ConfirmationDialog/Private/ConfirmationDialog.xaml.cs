namespace CameraCompanion.Common.ConfirmationDialog.Private
{
    internal partial class ConfirmationDialog
    {
        /// <summary>
        /// Code-behind holding only the generated initialisation; the view model drives the dialog.
        /// </summary>
        public ConfirmationDialog()
        {
            InitializeComponent();
        }
    }
}
