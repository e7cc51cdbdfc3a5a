/*
 * Serves a single storage information object for every video source index, with Default equal to
 * Get(0).
 */
namespace CameraCompanion.Devices.Storage
{
    internal class SimpleStorageProvider : IProvideStorageInformation
    {
        private readonly IStorageInformation storageInformation;

        public SimpleStorageProvider(IStorageInformation storageInformation)
        {
            this.storageInformation = storageInformation;
        }

        public IStorageInformation Default => this.Get();

        /// <summary>
        /// The index is ignored, so index 0 and index 3 return the same instance.
        /// </summary>
        public IStorageInformation Get(uint videoSourceIndex = 0) => this.storageInformation;

        public bool Is<T>()
            where T : IStorageInformation => this.storageInformation is T;
    }
}
