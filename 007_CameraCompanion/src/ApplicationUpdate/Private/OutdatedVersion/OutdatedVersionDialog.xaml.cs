namespace CameraCompanion.ApplicationUpdate.Private.OutdatedVersion
{
    internal partial class OutdatedVersionDialog
    {
        /// <summary>
        /// Code-behind holding only the generated initialisation; the view model drives the dialog.
        /// </summary>
        public OutdatedVersionDialog()
        {
            InitializeComponent();
        }
    }
}
