/*
 * Looks up SD card storage information by video source index in a dictionary supplied at
 * construction; Default uses index 0. A missing index yields a new unconfigured information object
 * instead of null.
 */
using System.Collections.Generic;
using Telvonex.Vapix;
using Telvonex.Vapix.Disks;
using CameraCompanion.Devices.Storage;
using CameraCompanion.Devices.Storage.Disks;
using CameraCompanion.Wrappers.Vapix.Disks;

namespace CameraCompanion.Devices.Storage.SDCard
{
    internal class SdCardStorageProvider : IProvideStorageInformation
    {
        private readonly Dictionary<int, SdCardStorageInformation> storageInformationDictionary;

        public SdCardStorageProvider(Dictionary<int, SdCardStorageInformation> storageInformationDictionary)
        {
            this.storageInformationDictionary = storageInformationDictionary;
        }

        public IStorageInformation Default => Get();

        public IStorageInformation Get(uint videoSourceIndex = 0)
        {
            return this.storageInformationDictionary.TryGetValue((int)videoSourceIndex, out SdCardStorageInformation storageInfo) == true
                ? storageInfo
                : new UnconfiguredStorageInformation();
        }

        /// <summary>
        /// True only when T is exactly SdCardStorageInformation, so Is&lt;IStorageInformation&gt;()
        /// returns false even though every lookup result is an IStorageInformation.
        /// </summary>
        public bool Is<T>() where T : IStorageInformation => typeof(SdCardStorageInformation) == typeof(T);
    }
}
