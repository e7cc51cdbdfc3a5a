/*
 * Read-write bool setting; the interface has no members beyond its base.
 */
using Common.Settings;

namespace CameraCompanion.Recordings.Export.DigitalSignature
{
    internal interface IShowDigitalSignatureOptions : IReadWriteSetting<bool>
    {
    }
}
