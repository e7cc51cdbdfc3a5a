using Common.Settings;

namespace CameraCompanion.Recordings.Export.DigitalSignature
{
    internal interface IShowDigitalSignatureOptions : IReadWriteSetting<bool>
    {
    }
}
