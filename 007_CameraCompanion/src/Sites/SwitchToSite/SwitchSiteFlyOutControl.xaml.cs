/*
 * Code-behind for the site-switch fly-out. When the list selection changes, it scrolls the
 * selected site into view and refreshes the list layout.
 */
using System.Windows.Controls;

namespace CameraCompanion.Sites.SwitchToSite
{
    internal partial class SwitchSiteFlyOutControl : UserControl
    {
        public SwitchSiteFlyOutControl()
        {
            InitializeComponent();
        }

        private void SiteList_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SiteList.ScrollIntoView(SiteList.SelectedItem);
            SiteList.UpdateLayout();
        }
    }
}
