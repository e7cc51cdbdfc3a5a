using System.Windows;

namespace CameraCompanion.ApplicationWindow.WhatsNew
{
    internal partial class WhatsNewDialog : Window
    {
        #region constructor

        /// <summary>
        /// Content and bindings come from the XAML.
        /// </summary>
        public WhatsNewDialog()
        {
            InitializeComponent();
        }

        #endregion
    }
}
