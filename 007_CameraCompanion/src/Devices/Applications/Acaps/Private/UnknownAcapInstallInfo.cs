/*
 * Placeholder install info for an application that could not be identified, with a fixed file
 * name.
 */
namespace CameraCompanion.Devices.Applications.Acaps.Private
{
    internal class UnknownAcapInstallInfo : AcapInstallInfo
    {
        internal override string FileName { get; } = "Unknown acap.";

        public UnknownAcapInstallInfo() : base(false)
        {
        }
    }
}
