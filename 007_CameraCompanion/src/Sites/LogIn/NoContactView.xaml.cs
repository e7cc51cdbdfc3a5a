namespace CameraCompanion.Sites.LogIn
{
    /// <summary>
    /// Interaction logic for NoContactView.xaml
    /// </summary>
    internal partial class NoContactView
    {
        public NoContactView()
        {
            InitializeComponent();
        }
    }
}
