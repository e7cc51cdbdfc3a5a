/*
 * Immutable holder of one flag, RemoveRecordings, whose ToString gives culture-independent text
 * such as RemoveRecordings=True.
 */
using System.Globalization;

namespace CameraCompanion.Configuration
{
    internal class RemoveCameraOptions
    {
        public RemoveCameraOptions(bool removeRecordings)
        {
            RemoveRecordings = removeRecordings;
        }

        public bool RemoveRecordings { get; }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "RemoveRecordings={0}", RemoveRecordings);
        }
    }
}
