namespace CameraCompanion.Sites.UserAccess.Private
{
    internal partial class AddCollaboratorDialog
    {
        /// <summary>
        /// The add collaborator dialog window; it loads the XAML layout and nothing else.
        /// </summary>
        public AddCollaboratorDialog()
        {
            InitializeComponent();
        }
    }
}
