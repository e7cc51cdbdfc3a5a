/*
 * Checks that FileAttributesWriter writes a camera's identity and a clip's details as named
 * attributes. It writes them into an AttributeStore that records every Set in a dictionary, so
 * each assertion reads one key. One case, with a ceiling tilt and a motion category, expects every
 * key. The other, with no tilt and an unknown category, expects the tilt and trigger keys to be
 * left out entirely rather than written empty.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using AXISFILEWRITERLib;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.TiltOrientations;
using CameraCompanion.Recordings;
using CameraCompanion.Recordings.Export.Private.RecordingExport.Private;
using Xunit;

namespace Tests.Recordings
{
    /// <summary>
    /// Export: the exported file carries the camera and clip as attributes, written through the
    /// file writer's attribute store.
    /// </summary>
    public class ExportAttributesTests
    {
        private static readonly DateTime Start = new DateTime(2026, 12, 13, 8, 0, 0, DateTimeKind.Utc);

        [Fact]
        public void ExportedFileNamesCameraPortClipAndTrigger()
        {
            var store = new AttributeStore();
            // Camera index 1 is written as VideoPort "2" below, so the port is the index plus one.
            var camera = new Camera((global::Common.SerialNumber)"ACCC8E5E0002", 1);

            new FileAttributesWriter().WriteAttributes(store, camera, "Gate", Attributes(TiltOrientation.Ceiling, RecordingCategory.Motion));

            Assert.Equal("ACCC8E5E0002", store.Values["Telvonex/CameraId"]);
            Assert.Equal("2", store.Values["Telvonex/VideoPort"]);
            Assert.Equal("Gate", store.Values["Telvonex/CameraName"]);
            // The 12.5f frame rate is written as the ratio "12.5:1".
            Assert.Equal("12.5:1", store.Values["Telvonex/FrameRate"]);
            Assert.Equal("ACC_Motion", store.Values["Telvonex/TriggerName"]);
            // Only the key's presence is checked, not how the tilt value is formatted.
            Assert.True(store.Values.ContainsKey("Telvonex/TiltOrientation"));
        }

        [Fact]
        public void CameraWithoutTiltOrientationOrCategoryWritesNeither()
        {
            var store = new AttributeStore();

            new FileAttributesWriter().WriteAttributes(store, new Camera((global::Common.SerialNumber)"ACCC8E5E0002", 0), "Gate",
                Attributes(TiltOrientation.NotApplicable, RecordingCategory.Unknown));

            Assert.False(store.Values.ContainsKey("Telvonex/TiltOrientation"));
            Assert.False(store.Values.ContainsKey("Telvonex/TriggerName"));
        }

        /// <summary>
        /// A five-minute clip at 1280x720, 12.5 fps, starting at Start; only tilt and category vary
        /// between tests.
        /// </summary>
        private static FileAttributes Attributes(TiltOrientation tilt, RecordingCategory category) =>
            new FileAttributes(tilt, Start, Start.AddMinutes(5), 12.5f, new Size(1280, 720), category);

        private sealed class AttributeStore : ITelvonexAttributeStore
        {
            public Dictionary<string, object> Values { get; } = new Dictionary<string, object>();

            /// <summary>
            /// A second Set of the same name overwrites the first, so each key keeps the last value
            /// written.
            /// </summary>
            public void Set(string name, object value) => this.Values[name] = value;
        }
    }
}
