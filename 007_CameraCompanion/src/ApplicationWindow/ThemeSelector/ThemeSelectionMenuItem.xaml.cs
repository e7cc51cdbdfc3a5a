/*
 * Code-behind for a theme menu item; its constructor only loads the markup via
 * InitializeComponent.
 */
using CameraCompanion.Themes;

namespace CameraCompanion.ApplicationWindow.ThemeSelector
{
    public partial class ThemeSelectionMenuItem : MenuItemExt
    {
        #region constructor

        public ThemeSelectionMenuItem()
        {
            InitializeComponent();
        }

        #endregion
    }
}
