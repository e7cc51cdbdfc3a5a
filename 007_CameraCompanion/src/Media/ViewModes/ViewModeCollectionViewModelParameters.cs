/*
 * Immutable set of values handed to a view-mode collection view model. The constructor checks the
 * reference-typed inputs and stores everything into get-only properties.
 */
namespace CameraCompanion.Media.ViewModes {
    using Telvonex.Core.Contracts;
    using Cameras;
    using Cameras.TiltOrientations;
    using ValleRa;
    using System;

    public class ViewModeCollectionViewModelParameters {
        public CameraId CameraId { get; }
        public TiltOrientation TiltOrientation { get; }
        public bool LinkedViewModeCollection { get; }
        public IDewarpingTransform DewarpingTransform { get; }
        public Action ActionOnViewModeChanged { get; }

        public string AreaIdentifier { get; }

        /// <summary>
        /// The parameter order differs from the property order, with dewarpingTransform before
        /// linkedViewModeCollection, so callers passing by position must follow this order.
        /// </summary>
        public ViewModeCollectionViewModelParameters(CameraId cameraId, TiltOrientation tiltOrientation,
            IDewarpingTransform dewarpingTransform, bool linkedViewModeCollection, string areaIdentifier,
             Action actionOnViewModeChanged) {
            Parameter.RequiresNotNull(dewarpingTransform);
            // A null, empty or whitespace-only identifier is rejected.
            Parameter.RequiresNotNullOrWhiteSpace(areaIdentifier);
            Parameter.RequiresNotNull(actionOnViewModeChanged);

            this.CameraId = cameraId;
            this.TiltOrientation = tiltOrientation;
            this.LinkedViewModeCollection = linkedViewModeCollection;
            this.DewarpingTransform = dewarpingTransform;
            this.ActionOnViewModeChanged = actionOnViewModeChanged;
            this.AreaIdentifier = areaIdentifier;
        }
    }
}
