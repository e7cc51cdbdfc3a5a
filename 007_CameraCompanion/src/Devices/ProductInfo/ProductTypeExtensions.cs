/*
 * Maps ProductType values to localized display names and groups them into cameras and other
 * devices.
 */
using CameraCompanion.Properties;

namespace CameraCompanion.Devices.ProductInfo
{
    internal static class ProductTypeExtensions
    {
        /// <summary>
        /// DoorStation is shown with the camera name unless treatDoorStationAsCamera is false.
        /// Unknown and any unlisted value give an empty string.
        /// </summary>
        public static string ToNiceName(this ProductType productType, bool treatDoorStationAsCamera = true)
        {
            switch (productType)
            {
                case ProductType.PritaRo:
                    return Resources.Common_ProductType_Recorder;

                case ProductType.Camera:
                    return Resources.Common_ProductType_Camera;

                case ProductType.DoorStation:
                    return treatDoorStationAsCamera
                        ? Resources.Common_ProductType_Camera
                        : Resources.Common_ProductType_DoorStation;

                case ProductType.Speaker:
                    return Resources.Common_ProductType_Speaker;

                case ProductType.StrobeSiren:
                    return Resources.Common_ProductType_StrobeSiren;

                case ProductType.IoModule:
                    return Resources.Common_ProductType_IoModule;

                case ProductType.PeopleCounter:
                    return Resources.Common_ProductType_PeopleCounter;

                case ProductType.Unknown:
                    return string.Empty;
            }

            return string.Empty;
        }

        /// <summary>
        /// DoorStation counts as a camera here as well as Camera itself.
        /// </summary>
        public static bool IsCamera(this ProductType productType)
        {
            switch (productType)
            {
                case ProductType.Camera:
                case ProductType.DoorStation:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Covers the four non-camera device kinds. PritaRo, Camera, DoorStation and Unknown all
        /// return false.
        /// </summary>
        public static bool IsOtherDevice(this ProductType productType)
        {
            switch (productType)
            {
                case ProductType.StrobeSiren:
                case ProductType.IoModule:
                case ProductType.PeopleCounter:
                case ProductType.Speaker:
                    return true;
            }

            return false;
        }
    }
}
