using CameraCompanion.Cameras;

namespace CameraCompanion.Media.ViewModes
{
    /// <summary>
    /// A builder to create globally unique names that are both identifiable as regions or areas displaying special
    /// layouts within a graphic element such as a <seealso cref="VisualBrush"/>, or a view with <see cref="Camera"/>s.
    /// </summary>
    internal interface IViewModeAreaIdentityBuilder
    {
        /// <summary>
        /// Creates an identity for one <see cref="ISplitAndSequenceViewModel"/>.
        /// </summary>
        /// <param name="rows">Total number of rows used for view mode.</param>
        /// <param name="columns">Total number of columns used for view mode.</param>
        /// <param name="index">View index of the area within a view.</param>
        string ToSplitAndSequenceIdentifier(uint rows, uint columns, uint index);
        
        /// <summary>
        /// Creates an identifier for a full view with one or more cameras of a view.
        /// </summary>
        /// <param name="cameraId">A <see cref="Camera"/>.</param>
        string ToGlobalIdentifier(CameraId cameraId);
    }
}
