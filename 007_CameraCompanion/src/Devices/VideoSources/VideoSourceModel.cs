/*
 * Immutable description of one video source, with its identifiers, display name and position index
 * on its device.
 */
namespace CameraCompanion.Devices.VideoSources
{
    using Telvonex.Core.Contracts;

    public class VideoSourceModel
    {
        /// <summary>
        /// The four strings are checked, but index is not, so negative values are accepted.
        /// </summary>
        public VideoSourceModel(string id, string arn, string name, string deviceId, int index)
        {
            Parameter.RequiresNotNullOrWhiteSpace(id);
            Parameter.RequiresNotNullOrWhiteSpace(arn);
            Parameter.RequiresNotNullOrWhiteSpace(name);
            Parameter.RequiresNotNullOrWhiteSpace(deviceId);

            this.Id = id;
            this.Arn = arn;
            this.Name = name;
            this.DeviceId = deviceId;
            this.Index = index;
        }

        public string Id { get; }

        public string Arn { get; }

        public string Name { get; }

        public string DeviceId { get; }

        /// <summary>
        /// Matched against a camera's VideoSourceIndex. Index 0 is treated by the name service as
        /// the device itself.
        /// </summary>
        public int Index { get; }
    }
}
