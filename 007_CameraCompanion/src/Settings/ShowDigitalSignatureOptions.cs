/*
 * Application-wide flag for showing digital signature options on export, starting as false.
 */
using CameraCompanion.Recordings.Export.DigitalSignature;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class ShowDigitalSignatureOptions : ApplicationSetting<bool>, IShowDigitalSignatureOptions
    {
        public ShowDigitalSignatureOptions() : base(false)
        {
        }
    }
}
