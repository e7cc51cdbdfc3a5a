/*
 * Code-behind for the create-site wizard page: on load it gives keyboard focus to the site name
 * box and selects all its text, so typing replaces it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CameraCompanion.Sites.CreateSite
{
    internal partial class CreateSiteWizardPage
    {
        public CreateSiteWizardPage()
        {
            InitializeComponent();
        }

        private void OnUserControlLoaded(object sender, RoutedEventArgs e)
        {
            Keyboard.Focus(SiteNameTextBox);
            SiteNameTextBox.SelectAll();
        }
    }
}
