namespace CameraCompanion.Common.UI.Controls.Scaled
{
    using System.Windows.Controls;

    /// <summary>
    /// The content control that the resizable item control builds on.
    /// </summary>
    internal class ScaledContentControl : ContentControl
    {
    }
}
