namespace CameraCompanion.Sites.RemoveSite
{
    /// <summary>
    /// Interaction logic for RemoveSiteControl.xaml
    /// </summary>
    internal partial class RemoveSiteControl
    {
        public RemoveSiteControl()
        {
            InitializeComponent();
        }
    }
}
