/*
 * Exposes the product name and version, each read once from its injected setting in the
 * constructor, so later changes to those settings are not reflected here.
 */
using Common.Settings;

namespace CameraCompanion.Wrappers.Connect.VideoSource
{
    using global::NorraRia.Vms;

    internal class ProductHeaderProvider : IProductHeaderProvider
    {
        public ProductHeaderProvider(IProductNameSetting productNameSetting, IProductVersion productVersion)
        {
            ProductName = productNameSetting.Value;
            ProductVersion = productVersion.Value;
        }

        public string ProductName { get; }

        public string ProductVersion { get; }
    }
}
