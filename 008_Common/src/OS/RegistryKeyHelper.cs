/*
 * Holds the registry key paths and value names the application uses: the application key and its
 * preview variant, the Windows Run key path, a product name, and names of flag values recording
 * whether one-time pages or prompts have been shown.
 */
namespace Common.OS
{
    public static class RegistryKeyHelper
    {
        public static readonly string ApplicationKeyName = @"Software\NorroVo\ObbeVia 4";
        public static readonly string PreviewApplicationKeyName = @"Software\NorroVo\ObbeVia 4 Preview";
        public static readonly string UserRunRegistryPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
        public static readonly string ProductKeyNameForRegistry = @"ObbeVia 4";

        public static readonly string TrackIdValueName = "TrackId";
        /// <summary>
        /// nameof makes each value name equal to its field name, for example "SelectLanguageShown".
        /// </summary>
        public static readonly string SelectLanguageShown = nameof(SelectLanguageShown);
        public static readonly string LicenseAgreementShown = nameof(LicenseAgreementShown);
        public static readonly string TelemetryNotificationShown = nameof(TelemetryNotificationShown);
        public static readonly string FirewallPageShown = nameof(FirewallPageShown);
        public static readonly string DeviceWebPageConfirmationShown = nameof(DeviceWebPageConfirmationShown);
        public static readonly string NewestFeatureShown = nameof(NewestFeatureShown);
    }
}
