/*
 * Code-behind for the playback toolbar view; it only loads its XAML, and its behaviour comes from
 * the markup and the view model bound to it.
 */
namespace CameraCompanion.Recordings.ToolBar.Private
{
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Automation.Peers;
    using System.Windows.Controls;

    // ReSharper disable once RedundantExtendsListEntry
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    internal partial class PlaybackToolBar : UserControl
    {
        public PlaybackToolBar()
        {
            InitializeComponent();
        }
    }
}
