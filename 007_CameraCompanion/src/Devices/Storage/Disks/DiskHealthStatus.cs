/*
 * Holds one disk's health reading: an identifier, a pass/fail health flag, a temperature and a
 * wear value. It also defines two negative wear markers, one for an error and one for unsupported
 * wear.
 */
namespace CameraCompanion.Devices.Storage.Disks
{
    internal sealed class DiskHealthStatus
    {
        public DiskHealthStatus(string diskId, bool diskStatus, int temperature, int wear)
        {
            this.DiskId = diskId;
            this.DiskStatus = diskStatus;
            this.Temperature = temperature;
            this.Wear = wear;
        }

        public string DiskId { get; }
        public bool DiskStatus { get; }
        public int Temperature { get; }
        public int Wear { get; }

        public const int Error = -2;
        public const int WearNotSupported = -1;
    }
}
