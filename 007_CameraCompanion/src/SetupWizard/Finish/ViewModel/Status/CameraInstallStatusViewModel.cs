/*
 * Adds a snapshot to a device's install status. The constructor starts awaiting the given image
 * task without blocking, and Snapshot stays null until that task completes, at which point the
 * setter notifies the view.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Common;

namespace CameraCompanion.SetupWizard.Finish.ViewModel.Status
{
    internal sealed class CameraInstallStatusViewModel : DeviceInstallStatusViewModel
    {
        public CameraInstallStatusViewModel(
            SerialNumber serialNumber,
            string name,
            Devices.ProductInfo.ProductType productType,
            System.Threading.Tasks.Task<BitmapImage> snapshotTask)
            : base(serialNumber, name, productType)
        {
            FetchSnapshotAsync(snapshotTask).FailOnFaulted();
        }

        public BitmapImage Snapshot { get => Get<BitmapImage>(); private set => Set(value); }

        /// <summary>
        /// If the task faults, Snapshot is never set.
        /// </summary>
        private async Task FetchSnapshotAsync(Task<BitmapImage> snapshotTask)
        {
            Snapshot = await snapshotTask;
        }
    }
}
