/*
 * Code-behind for the configuration user control; it only loads its XAML markup.
 */
using System.Windows.Controls;

namespace CameraCompanion.Configuration
{
  public partial class ConfigurationControl : UserControl
  {
    public ConfigurationControl()
    {
      InitializeComponent();
    }
  }
}
