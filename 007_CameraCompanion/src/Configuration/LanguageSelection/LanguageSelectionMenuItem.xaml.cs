/*
 * Code-behind for the language selection menu item; it only loads its XAML.
 */
using System.Windows.Controls;

namespace CameraCompanion.Configuration.LanguageSelection
{
  public partial class LanguageSelectionMenuItem : MenuItem
  {
    public LanguageSelectionMenuItem()
    {
      InitializeComponent();
    }
  }
}
