/*
 * Writes recording metadata into an output file's attribute store under fixed string keys. The
 * values come from the camera, the chosen display name and a FileAttributes instance. Numbers that
 * need a set textual form are formatted with the invariant culture. Tilt orientation and trigger
 * name are skipped when they have no meaningful value.
 */
using System.Globalization;
using AXISFILEWRITERLib;
using CameraCompanion.Cameras;
using Common.Extensions;

namespace CameraCompanion.Recordings.Export.Private.RecordingExport.Private
{
    internal class FileAttributesWriter : IFileAttributesWriter
    {
        private const string TelvonexTiltOrientation = "Telvonex/TiltOrientation";
        private const string TelvonexCameraId = "Telvonex/CameraId";
        private const string TelvonexCameraName = "Telvonex/CameraName";
        private const string TelvonexVideoPort = "Telvonex/VideoPort";
        private const string TelvonexStartTime = "Telvonex/StartTime";
        private const string TelvonexStopTime = "Telvonex/StopTime";
        private const string TelvonexFrameRate = "Telvonex/FrameRate";
        private const string TelvonexFrameWidth = "Telvonex/FrameWidth";
        private const string TelvonexFrameHeight = "Telvonex/FrameHeight";
        private const string TelvonexToolName = "WM/ToolName";
        private const string TelvonexTriggerName = "Telvonex/TriggerName";
        private const string CameraCompanion = "Camera Companion";

        public void WriteAttributes(ITelvonexAttributeStore attributeStore, Camera camera, string name, FileAttributes fileAttributes)
        {
            // The tilt key is left out entirely when the orientation is NotApplicable, instead of
            // being written with a placeholder value.
            if (fileAttributes.TiltOrientation != Cameras.TiltOrientations.TiltOrientation.NotApplicable)
            {
                // The orientation is first mapped to its AMC equivalent and then stored as an
                // unsigned integer.
                attributeStore.Set(TelvonexTiltOrientation, (uint)AmcTiltOrientationConverter.Convert(fileAttributes.TiltOrientation));
            }

            // The camera ID attribute holds the serial number in string form, while the display
            // name goes under a separate key.
            attributeStore.Set(TelvonexCameraId, (string)camera.SerialNumber);
            attributeStore.Set(TelvonexVideoPort, GetVideoPort(camera));
            attributeStore.Set(TelvonexCameraName, name);
            attributeStore.Set(TelvonexStartTime, fileAttributes.StartTimeUtc.AsIso8601());
            attributeStore.Set(TelvonexStopTime, fileAttributes.StopTimeUtc.AsIso8601());
            // Frame rate is stored as a ratio string. For example, 30 becomes "30:1" and 12.5
            // becomes "12.5:1".
            attributeStore.Set(TelvonexFrameRate, FrameRateAsString(fileAttributes.FrameRate));
            attributeStore.Set(TelvonexFrameWidth, (uint)fileAttributes.VideoSize.Width);
            attributeStore.Set(TelvonexFrameHeight, (uint)fileAttributes.VideoSize.Height);

            // Unknown category writes no trigger key, so the Unknown case in ToTriggerName is
            // never reached from here.
            if (fileAttributes.RecordingCategory != RecordingCategory.Unknown)
            {
                attributeStore.Set(TelvonexTriggerName, ToTriggerName(fileAttributes.RecordingCategory));
            }

            // The tool name key is always set to the fixed application name.
            attributeStore.Set(TelvonexToolName, CameraCompanion);
        }

        private static string FrameRateAsString(float frameRate)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}:1", frameRate);
        }

        private static string GetVideoPort(Camera camera)
        {
            // The source index is zero-based and the port is one-based, so index 0 becomes "1" and
            // index 3 becomes "4".
            return (camera.VideoSourceIndex + 1).ToString(CultureInfo.InvariantCulture);
        }

        private static string ToTriggerName(RecordingCategory category)
        {
            switch (category)
            {
                case RecordingCategory.Unknown:
                    return string.Empty;
                case RecordingCategory.Motion:
                    return "ACC_Motion";
                case RecordingCategory.Continuous:
                    return "ACC_Continuous";
                case RecordingCategory.Optimized:
                    return "ACC_Optimized";
                default:
                    // Asserter.Fail is called for an unmapped category, and an empty string is
                    // returned after it.
                    Telvonex.Core.Contracts.Asserter.Fail("Unknown recording category");
                    return string.Empty;
            }
        }
    }
}
