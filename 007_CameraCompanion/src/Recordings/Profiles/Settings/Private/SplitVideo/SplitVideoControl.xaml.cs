/*
 * Code-behind for the split video control; construction only loads its markup through
 * InitializeComponent.
 */
#pragma warning disable IDE1006 // Naming Styles

namespace CameraCompanion.Recordings.Profiles.Settings.Private.SplitVideo
{
    internal partial class SplitVideoControl
    {
        public SplitVideoControl()
        {
            InitializeComponent();
        }
    }
}
#pragma warning restore IDE1006 // Naming Styles
