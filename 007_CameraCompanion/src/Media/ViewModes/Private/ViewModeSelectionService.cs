/*
 * Applies a view mode to one dewarping transform and reads it back through the transform's
 * ViewType. Leaving single view saves the transform's pan, tilt, field of view and bypass flag.
 * Returning to single view restores that zoomed position if bypass was off at the time.
 */
namespace CameraCompanion.Media.ViewModes.Private
{
    using Telvonex.Core.Contracts;

    using ValleRa;

    using NotNullableAttribute = Telvonex.Core.Contracts.NotNullableAttribute;

    internal class ViewModeSelectionService : IViewModeSelectionService
    {
        private readonly IDewarpingTransform dewarpingTransform;

        private double lastSingleViewModePan;
        private double lastSingleViewModeTilt;
        private double lastSingleViewModeFieldOfView;
        /// <summary>
        /// Starting as true means the first switch into single view counts as not zoomed and simply
        /// enables bypass.
        /// </summary>
        private bool lastSingleViewModeBypassValue = true;
        /// <summary>
        /// On the first call the transform's state was not set by this service, so nothing is
        /// saved.
        /// </summary>
        private bool firstSwitch = true;

        public ViewModeSelectionService([NotNullable] IDewarpingTransform dewarpingTransform)
        {
            Parameter.RequiresNotNull(dewarpingTransform);
            this.dewarpingTransform = dewarpingTransform;
        }

        public void SetSelectedViewMode(ViewMode viewMode)
        {
            // The capture has to run before ViewType changes. Example: Single with Bypass false at
            // pan 30, then a switch to Quad, saves Bypass false and pan 30. Switching back to
            // Single restores pan 30 with Bypass false. A switch from Single to Single also
            // refreshes the saved values.
            if (GetSelectedViewMode().IsSingleViewMode() && firstSwitch == false)
            {
                StoreSingleViewModeProperties();
            }

            firstSwitch = false;
            dewarpingTransform.ViewType = ViewModeConverter.ConvertViewModeToInt(viewMode);

            SetBypassValue(viewMode);
        }

        public ViewMode GetSelectedViewMode() => ViewModeConverter.ConvertIntToViewMode(dewarpingTransform.ViewType);

        private void StoreSingleViewModeProperties()
        {
            lastSingleViewModeBypassValue = dewarpingTransform.Bypass;
            lastSingleViewModePan = dewarpingTransform.Pan;
            lastSingleViewModeTilt = dewarpingTransform.Tilt;
            lastSingleViewModeFieldOfView = dewarpingTransform.FieldOfView;
        }

        private void SetBypassValue(ViewMode viewMode)
        {
            if (viewMode.IsSingleViewMode())
            {
                if (IsZoomedIn())
                {
                    dewarpingTransform.SetPTZPosition(lastSingleViewModePan, lastSingleViewModeTilt, lastSingleViewModeFieldOfView, false);
                    dewarpingTransform.Bypass = false;
                }
                else
                {
                    dewarpingTransform.Bypass = true;
                }
            }
            else
            {
                dewarpingTransform.Bypass = false;
            }

            // Set after every switch, whatever the mode.
            dewarpingTransform.EffectLevel = 1;
        }

        /// <summary>
        /// Zoomed means bypass was off when single view was last left.
        /// </summary>
        private bool IsZoomedIn() => lastSingleViewModeBypassValue == false;
    }
}
