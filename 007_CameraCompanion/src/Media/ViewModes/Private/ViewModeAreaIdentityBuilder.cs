/*
 * Builds area identifier strings: a split or sequence cell formats as rows x columns with an
 * index, with invariant culture, so 2, 3, 4 gives "2x3_4", while a global area uses the camera
 * id's string.
 */
namespace CameraCompanion.Media.ViewModes.Private
{
    using System;

    using Cameras;

    using static System.FormattableString;

    internal class ViewModeAreaIdentityBuilder : IViewModeAreaIdentityBuilder
    {
        public string ToSplitAndSequenceIdentifier(uint rows, uint columns, uint index) => Invariant($"{rows}x{columns}_{index}");

        public string ToGlobalIdentifier(CameraId cameraId) => cameraId.ToString();
    }
}
