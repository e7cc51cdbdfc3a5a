/*
 * Provides storage information: a default, one entry per video source index defaulting to zero,
 * and a type check through Is<T>.
 */
using System.Diagnostics.CodeAnalysis;

namespace CameraCompanion.Devices.Storage
{
    public interface IProvideStorageInformation
    {
        IStorageInformation Default { get; }

        IStorageInformation Get(uint videoSourceIndex = 0);

        [SuppressMessage("ReSharper", "FlagArgument")]
        bool Is<T>() where T : IStorageInformation;
    }
}
