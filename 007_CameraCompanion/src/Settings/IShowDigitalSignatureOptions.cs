using Common.Settings;

namespace CameraCompanion.Settings
{
    /// <summary>
    /// Application setting for showing digital signature options.
    /// </summary>
    internal interface IShowDigitalSignatureOptions : IReadWriteSetting<bool>
    {
    }
}
