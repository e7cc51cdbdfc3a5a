/*
 * Base for install details: subclasses supply the file name, and support defaults to true unless
 * false is passed.
 */
namespace CameraCompanion.Devices.Applications.Acaps
{
    public abstract class AcapInstallInfo
    {
        protected AcapInstallInfo(bool isAcapSupported = true)
        {
            IsAcapSupported = isAcapSupported;
        }

        internal abstract string FileName { get; }

        internal bool IsAcapSupported { get; }
    }
}
