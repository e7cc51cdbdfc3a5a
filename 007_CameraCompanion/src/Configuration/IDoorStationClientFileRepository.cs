using System.IO;
using System.Media;
using System.Threading.Tasks;
using System;
using NorraRia.Common.Delay;
using Telvonex.Core.Logging;
using Common.Settings;
using CameraCompanion.Configuration.Private;

namespace CameraCompanion.Configuration
{
    /// <summary>
    /// Implemented by DoorStationClientFileRepository.
    /// </summary>
    internal interface IDoorStationClientFileRepository
    {
        bool TryGetSound(out Stream stream);

        Task<SaveSoundResult> SaveSoundAsync(string sourceFilename);
    }
}
