using System.Windows;
using CameraCompanion.Media.ViewModes;

namespace CameraCompanion.LiveView
{
    internal interface IMainVideoControlViewModel
    {
        bool IsStretchingVideo { get; set; }

        Size Resolution { get; set; }

        bool HasPtzSupport { get; }

        IViewModeCollectionViewModel ViewModeCollectionViewModel { get; }

        bool IsHardwareDecodingEnabled { get; }

        uint AdapterId { get; }

        void TakeSnapshot(string path);

        void SnapshotCompleted(string path);
    }
}
