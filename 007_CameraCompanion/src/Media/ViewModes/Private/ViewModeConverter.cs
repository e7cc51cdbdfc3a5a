/*
 * Maps each ViewMode to the integer ViewType used by the dewarping transform and back again. The
 * two switches are exact inverses: Single 0, Quad 1, Panorama 2, DoublePanorama 3, SingleOverview
 * 4.
 */
namespace CameraCompanion.Media.ViewModes.Private
{
    using Telvonex.Core.Contracts;

    internal static class ViewModeConverter
    {
        internal static int ConvertViewModeToInt(ViewMode viewMode)
        {
            switch (viewMode)
            {
                case ViewMode.Single:
                    return 0;

                case ViewMode.SingleOverview:
                    return 4;

                case ViewMode.Panorama:
                    return 2;

                case ViewMode.DoublePanorama:
                    return 3;

                case ViewMode.Quad:
                    return 1;
            }

            // Any value outside the five named modes, such as an integer cast to ViewMode, ends in
            // the assertion failure.
            throw Asserter.FailException("Unknown view mode {0}", viewMode);
        }

        internal static ViewMode ConvertIntToViewMode(int viewType)
        {
            switch (viewType)
            {
                case 0:
                    return ViewMode.Single;

                case 4:
                    return ViewMode.SingleOverview;

                case 2:
                    return ViewMode.Panorama;

                case 3:
                    return ViewMode.DoublePanorama;

                case 1:
                    return ViewMode.Quad;
            }

            // An integer such as 5 or -1 throws here. GetSelectedViewMode relies on this, so an
            // unexpected ViewType on the transform surfaces as an exception.
            throw Asserter.FailException("Unknown view type {0}", viewType);
        }
    }
}
