/*
 * Holds the vendor web address and a product page link as constants.
 */
namespace CameraCompanion.Settings
{
    internal static class ProductConstants
    {
        internal const string TelvonexUrl = "www.vendor.example";
        internal const string ProductUrl = "https://www.vendor.example/r/?keyword=productpage";
    }
}
