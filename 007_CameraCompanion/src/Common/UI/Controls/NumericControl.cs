namespace CameraCompanion.Common.UI.Controls
{
    using System.Windows.Controls;

    /// <summary>
    /// The number input that the storage dialog names (MaxDaysControl); plain, with no look of its own.
    /// </summary>
    internal class NumericControl : Control
    {
    }
}
