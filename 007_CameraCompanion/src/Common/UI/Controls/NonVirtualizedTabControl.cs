using System.Windows.Controls;

namespace CameraCompanion.Common.UI.Controls
{
    /// <summary>
    /// The tab control that the image settings dialog shows its setting groups in.
    /// </summary>
    public class NonVirtualizedTabControl : TabControl
    {
    }
}
