/*
 * Contract for the main video view model, built on snapshot visualizing and snapshot subscription.
 * It covers stretch and resolution, PTZ support, streaming on or off, volume and audio, the
 * player's actual state, H.264 quality mode, control reuse, and taking snapshots.
 */
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows;
using System;
using CameraCompanion.Cameras.TiltOrientations;
using CameraCompanion.Cameras;
using CameraCompanion.Media.Snapshot;
using CameraCompanion.Devices.Cache;
using CameraCompanion.Devices.LensParam;
using CameraCompanion.Devices.Name;
using CameraCompanion.Devices.Ptz;
using CameraCompanion.Devices.Status;
using CameraCompanion.LiveView.DoorStation;
using CameraCompanion.LiveView.MechanicalPtz;
using CameraCompanion.Media.Snapshot.Result;
using CameraCompanion.Media.Status;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Media.Streaming;
using CameraCompanion.Media.StreamingSessions;
using CameraCompanion.Media.Video;
using CameraCompanion.Media.ViewModes;
using CameraCompanion.NorraRia.CloudBridge;
using CameraCompanion.Recordings.Playback;
using Common.KeyboardManagement;
using Common.Settings;
using Common.Telemetry;
using Telvonex.UI.Mvvm;
using Telvonex.Vapix.Ptz;
using ValleRa;

namespace CameraCompanion.LiveView.Private
{
    /// <summary>
    /// Implemented by MainVideoControlViewModel.
    /// </summary>
    internal interface IMainVideoControlViewModel : ISnapshotVisualizerViewModel, ISnapshotSubscriber
    {
        bool IsStretchingVideo { get; set; }

        Size Resolution { get; set; }

        /// <summary>
        /// Get-only here, unlike the other flags, so callers cannot switch PTZ support through this
        /// interface.
        /// </summary>
        bool HasPtzSupport { get; }

        bool IsStreamingEnabled { get; set; }

        int Volume { get; set; }

        ActualState ActualState { get; set; }

        bool HasAudio { get; set; }

        /// <summary>
        /// The quality mode type comes from the TelvonexVideoElementLib video element.
        /// </summary>
        TelvonexVideoElementLib.H264QualityMode QualityMode { get; set; }

        bool ReuseControl { get; set; }

        /// <summary>
        /// path is the file the snapshot is meant to be written to.
        /// </summary>
        void TakeSnapshot(string path);
    }
}
