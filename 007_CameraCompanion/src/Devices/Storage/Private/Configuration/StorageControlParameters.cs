/*
 * Immutable bundle of everything the storage configuration flow needs: the camera, its product
 * type and current storage, and the storage configurations with the cameras using each. It also
 * carries the callbacks that signal completion and open troubleshooting, plus a day-limit
 * provider. All values are set once in the constructor and exposed through get-only properties.
 */
namespace CameraCompanion.Devices.Storage.Private.Configuration
{
    using System;
    using System.Collections.Immutable;

    using CameraCompanion.Cameras;
    using CameraCompanion.Devices.ProductInfo;

    using static Telvonex.Core.Contracts.Parameter;

    internal class StorageControlParameters
    {
        public StorageControlParameters(
            Camera camera,
            ProductType productType,
            IStorage currentStorage,
            Action configurationCompleted,
            IImmutableDictionary<StorageConfiguration, IImmutableList<Camera>> storageConfigurations,
            Action openStorageTroubleshooting,
            Func<int> getMaxNumberOfDays,
            bool supportsDiskCgi)
        {
            // The camera, the three delegates and the configuration map must be non-null.
            // currentStorage is not checked and may be null, and productType is not checked
            // either.
            RequiresNotNull(camera, nameof(camera));
            RequiresNotNull(configurationCompleted, nameof(configurationCompleted));
            RequiresNotNull(storageConfigurations, nameof(storageConfigurations));
            RequiresNotNull(openStorageTroubleshooting, nameof(openStorageTroubleshooting));
            RequiresNotNull(getMaxNumberOfDays, nameof(getMaxNumberOfDays));

            this.Camera = camera;
            this.ProductType = productType;
            this.CurrentStorage = currentStorage;
            this.ConfigurationCompleted = configurationCompleted;
            this.StorageConfigurations = storageConfigurations;
            this.OpenStorageTroubleshooting = openStorageTroubleshooting;
            this.GetMaxNumberOfDays = getMaxNumberOfDays;
            this.SupportsDiskCgi = supportsDiskCgi;
        }

        public Camera Camera { get; }

        public ProductType ProductType { get; }

        public Action ConfigurationCompleted { get; }

        public IImmutableDictionary<StorageConfiguration, IImmutableList<Camera>> StorageConfigurations { get; }

        public Action OpenStorageTroubleshooting { get; }

        public IStorage CurrentStorage { get; }

        /// <summary>
        /// This is a delegate rather than an int, so the limit is read each time it is invoked
        /// instead of being fixed at construction.
        /// </summary>
        public Func<int> GetMaxNumberOfDays { get; }

        public bool SupportsDiskCgi { get; }
    }
}
