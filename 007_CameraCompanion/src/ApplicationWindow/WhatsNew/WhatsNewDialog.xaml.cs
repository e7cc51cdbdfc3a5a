using System.Diagnostics;
using System.Windows;
using System.Windows.Navigation;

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

        /// <summary>
        /// A dialog does not navigate by itself: a feature's link and the release notes open in the
        /// system's browser.
        /// </summary>
        private void OnRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            if (e.Uri != null && e.Uri.IsAbsoluteUri)
            {
                Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
            }

            e.Handled = true;
        }
    }
}
