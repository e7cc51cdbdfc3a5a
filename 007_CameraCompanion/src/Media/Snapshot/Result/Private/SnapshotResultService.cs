/*
 * Decides how a snapshot's outcome is shown to the user. GetPresenter returns a saved-snapshot
 * presenter when isSaved is true and a failure presenter otherwise; the caller then passes the
 * file path to ShowResult. The saved presenter shows an indication on the visualizer that took the
 * snapshot and may open Explorer. The failure presenter shows a fixed error message.
 */
using System.Diagnostics;
using CameraCompanion.Common.Service.Dialog.ErrorMessage;
using CameraCompanion.Properties;
using CameraCompanion.Settings;

namespace CameraCompanion.Media.Snapshot.Result.Private
{
    internal class SnapshotResultService : ISnapshotResultService
    {
        private readonly IOpenSnapshotFolderSetting openSnapshotFolderSetting;
        private readonly IErrorMessageService errorMessageService;

        public SnapshotResultService(IOpenSnapshotFolderSetting openSnapshotFolderSetting, IErrorMessageService errorMessageService)
        {
            this.openSnapshotFolderSetting = openSnapshotFolderSetting;
            this.errorMessageService = errorMessageService;
        }

        public ISnapshotResultPresenter GetPresenter(ISnapshotVisualizerViewModel visualizer, bool isSaved)
        {
            return isSaved
                ? new SavedSnapshotPresenter(visualizer, this.openSnapshotFolderSetting)
                : new FailedSnapshotPresenter(this.errorMessageService);
        }

        /// <summary>
        /// Shows the snapshot on the view that took it and, when the setting asks for it, opens its
        /// folder with the file selected.
        /// </summary>
        private sealed class SavedSnapshotPresenter : ISnapshotResultPresenter
        {
            private readonly ISnapshotVisualizerViewModel visualizer;
            private readonly IOpenSnapshotFolderSetting openSnapshotFolderSetting;

            public SavedSnapshotPresenter(ISnapshotVisualizerViewModel visualizer, IOpenSnapshotFolderSetting openSnapshotFolderSetting)
            {
                this.visualizer = visualizer;
                this.openSnapshotFolderSetting = openSnapshotFolderSetting;
            }

            public void ShowResult(string path)
            {
                this.visualizer.ShowSnapshotTakenIndication(path);

                // The setting is read on each call, so changing it affects the next snapshot
                // shown.
                if (this.openSnapshotFolderSetting.Value)
                {
                    // Explorer's /select switch opens the folder with the file highlighted; the
                    // quotes keep a path containing spaces as one argument.
                    Process.Start("explorer.exe", $"/select,\"{path}\"");
                }
            }
        }

        /// <summary>
        /// Used when saving failed; it shows the snapshot-failed error text from the resources
        /// under the snapshot title.
        /// </summary>
        private sealed class FailedSnapshotPresenter : ISnapshotResultPresenter
        {
            private readonly IErrorMessageService errorMessageService;

            public FailedSnapshotPresenter(IErrorMessageService errorMessageService)
            {
                this.errorMessageService = errorMessageService;
            }

            public void ShowResult(string path)
            {
                this.errorMessageService.ShowErrorMessage(Resources.CameraControl_SnapshotTitle, Resources.CameraControl_SnapshotFailed, false);
            }
        }
    }
}
