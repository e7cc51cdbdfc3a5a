namespace CameraCompanion.Sites.LogIn
{
    /// <summary>
    /// Interaction logic for SitesView.xaml
    /// </summary>
    internal partial class SitesView
    {
        public SitesView()
        {
            InitializeComponent();
        }
    }
}
