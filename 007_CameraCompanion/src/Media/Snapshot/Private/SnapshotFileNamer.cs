using System;
using System.Globalization;
using System.IO;
using System.Linq;
using CameraCompanion.Settings;

namespace CameraCompanion.Media.Snapshot.Private
{
    /// <summary>
    /// A snapshot is named after the camera (or the given prefix) and the time it shows, as a JPEG
    /// file in the folder the snapshot directory setting holds.
    /// </summary>
    internal class SnapshotFileNamer : ISnapshotFileNamer
    {
        private const string Extension = ".jpg";

        private readonly ISnapshotDirectorySetting snapshotDirectorySetting;

        public SnapshotFileNamer(ISnapshotDirectorySetting snapshotDirectorySetting)
        {
            this.snapshotDirectorySetting = snapshotDirectorySetting;
        }

        public string CreateSnapshotFilePath(string prefix)
        {
            return this.CreateSnapshotFilePath(prefix, DateTime.Now);
        }

        public string CreateSnapshotFilePath(string prefix, DateTime time)
        {
            // Characters a file name cannot hold (a camera name may contain them) become '_'.
            var invalidCharacters = Path.GetInvalidFileNameChars();
            var safePrefix = new string(prefix.Select(c => invalidCharacters.Contains(c) ? '_' : c).ToArray());
            var fileName = string.Format(CultureInfo.InvariantCulture, "{0}_{1:yyyy-MM-dd_HH-mm-ss}{2}", safePrefix, time, Extension);

            return Path.Combine(this.snapshotDirectorySetting.Value, fileName);
        }
    }
}
