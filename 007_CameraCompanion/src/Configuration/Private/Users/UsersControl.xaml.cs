using System.Windows.Controls;

namespace CameraCompanion.Configuration.Private.Users
{
    /// <summary>
    /// The users page of the configuration view (UsersViewModel).
    /// </summary>
    internal partial class UsersControl : UserControl
    {
        public UsersControl()
        {
            InitializeComponent();
        }
    }
}
