/*
 * Checks snapshot file naming and how a saved snapshot is presented. The test class serves as the
 * settings store for both settings and as the view that records shown snapshots. The namer builds
 * the path from the directory setting, and the result service's presenter for this view must pass
 * the path to ShowSnapshotTakenIndication.
 */
namespace Tests.LiveView
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using CameraCompanion.Media.Snapshot.Private;
    using CameraCompanion.Media.Snapshot.Result;
    using CameraCompanion.Media.Snapshot.Result.Private;
    using CameraCompanion.Settings;
    using global::Common.Settings;
    using Xunit;

    /// <summary>
    /// A live view snapshot is named for its camera in the snapshot folder the setting holds, and a
    /// saved one is shown on the view that took it.
    /// </summary>
    public class SnapshotTests : ISettingsService, ISnapshotVisualizerViewModel
    {
        /// <summary>
        /// Keyed by the setting instance itself, so the directory and open-folder settings keep
        /// separate values.
        /// </summary>
        private readonly Dictionary<object, object> stored = new Dictionary<object, object>();
        private readonly List<string> shown = new List<string>();

        [Fact]
        public void ASnapshotIsNamedForItsCameraAndShownOnceSaved()
        {
            var folder = Path.Combine(Path.GetTempPath(), "snapshots");
            var directory = new SnapshotDirectorySetting();
            var openFolder = new OpenSnapshotFolderSetting();
            directory.SetSettingsService(this);
            openFolder.SetSettingsService(this);
            directory.Value = folder;
            openFolder.Value = false;

            // The slash in the camera name becomes an underscore, and the time is written as
            // year-month-day_hour-minute-second. So "Entrance/Door" at 05:06:07 ends in
            // Entrance_Door_…_05-06-07.jpg.
            var path = new SnapshotFileNamer(directory).CreateSnapshotFilePath("Entrance/Door", new DateTime(2026, 3, 4, 5, 6, 7));
            Assert.Equal(Path.Combine(folder, "Entrance_Door_2026-03-04_05-06-07.jpg"), path);

            // Opening the folder is turned off, and the path must be reported to this view exactly
            // once.
            new SnapshotResultService(openFolder, null).GetPresenter(this, true).ShowResult(path);
            Assert.Equal(new[] { path }, this.shown);
        }

        T ISettingsService.ReadSetting<T>(IReadSetting<T> setting, T defaultValue) => this.stored.TryGetValue(setting, out var value) ? (T)value : defaultValue;

        void ISettingsService.WriteSetting<T>(IReadSetting<T> setting, T value) => this.stored[setting] = value;

        void ISnapshotVisualizerViewModel.ShowSnapshotTakenIndication(string path) => this.shown.Add(path);
    }
}
