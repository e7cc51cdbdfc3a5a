/*
 * Supplies a test that treats both Single and SingleOverview as single-view modes, and the list of
 * every declared ViewMode value.
 */
namespace CameraCompanion.Media.ViewModes.Private
{
    using System;
    using System.Collections.Generic;

    internal static class ViewModeHelper
    {
        public static bool IsSingleViewMode(this ViewMode source)
        {
            return source == ViewMode.Single || source == ViewMode.SingleOverview;
        }

        public static IEnumerable<ViewMode> GetExistingViewModes()
        {
            return (ViewMode[])Enum.GetValues(typeof(ViewMode));
        }
    }
}
