/*
 * Backs one device entry on the tilt orientation page: it holds the device, turns three selection
 * flags into a single TiltOrientation value, and fetches a snapshot image for the device when the
 * view loads. Each flag setter raises change notifications for every property, so bindings re-read
 * TiltOrientation after each pick. OnLoadedAsync brackets the snapshot request with
 * IsLoadingSnapshot so the view can show progress while it waits.
 */
#nullable enable

using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using CameraCompanion.Cameras.CameraSnapshot;
using CameraCompanion.Cameras.TiltOrientations.Private;
using System;
using System.Threading.Tasks;
using System.Windows.Media;

namespace CameraCompanion.Cameras.TiltOrientations
{
    internal class DeviceTiltOrientationViewModel : ViewModelBase, IDeviceTiltOrientationViewModel
    {
        private readonly ISnapshotService snapshotService;

        public DeviceTiltOrientationViewModel(TiltOrientationDevice tiltOrientationDevice, ISnapshotService snapshotService)
        {
            TiltOrientationDevice = tiltOrientationDevice;
            this.snapshotService = snapshotService;
        }

        public bool IsLoadingSnapshot
        {
            get => Get<bool>();
            set => Set(value);
        }

        public ImageSource? Snapshot
        {
            get => Get<ImageSource?>();
            private set => Set(value);
        }

        public TiltOrientationDevice TiltOrientationDevice { get; }

        /// <summary>
        /// Raising notifications for all properties, not just this one, is what makes bindings on
        /// the derived TiltOrientation refresh, since it has no setter of its own.
        /// </summary>
        public bool IsCeilingSelected
        {
            get => Get<bool>();
            set
            {
                Set(value);
                NotifyAllPropertiesChanged();
            }
        }

        public bool IsWallSelected
        {
            get => Get<bool>();
            set
            {
                Set(value);
                NotifyAllPropertiesChanged();
            }
        }

        public bool IsDeskSelected
        {
            get => Get<bool>();
            set
            {
                Set(value);
                NotifyAllPropertiesChanged();
            }
        }

        /// <summary>
        /// Shows one camera name per line, in the order the device enumerates them.
        /// </summary>
        public string CameraNames => string.Join(Environment.NewLine, TiltOrientationDevice.CameraNames);

        /// <summary>
        /// Checks the flags in a fixed priority, so if several are true Ceiling wins over Wall and
        /// Wall over Desk; with none set the result is NotApplicable.
        /// </summary>
        public TiltOrientation TiltOrientation
        {
            get
            {
                if (IsCeilingSelected)
                {
                    return TiltOrientation.Ceiling;
                }

                if (IsWallSelected)
                {
                    return TiltOrientation.Wall;
                }

                if (IsDeskSelected)
                {
                    return TiltOrientation.Desk;
                }

                return TiltOrientation.NotApplicable;
            }
        }

        /// <inheritdoc />
        public override async Task OnLoadedAsync()
        {
            IsLoadingSnapshot = true;

            // Requested without cancellation, so the request runs to completion even if the page
            // is left meanwhile; the result may be null and is stored as returned.
            var snapshot = await snapshotService.TryGetSnapshotAsBitmapAsync(
                new Camera(TiltOrientationDevice.SerialNumber, 0), System.Threading.CancellationToken.None);

            Snapshot = snapshot;
            IsLoadingSnapshot = false;
        }
    }
}
