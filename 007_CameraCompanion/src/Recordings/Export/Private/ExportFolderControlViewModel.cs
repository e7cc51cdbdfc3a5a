/*
 * View model for choosing the export folder and whether to open it after an export. It builds a
 * folder browser view model and seeds its path from the recordings directory setting. It then
 * observes that browser's Path, so each change is logged and written back to the setting. The
 * open-folder flag reads and writes straight through to its own setting.
 */
using System;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Browse;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Recordings.Export.Private
{
   class ExportFolderControlViewModel : ViewModelBase
   {
      private readonly IRecordingsDirectorySetting recordingsDirectorySetting;
      private readonly IOpenExportFolderSetting openExportFolderSetting;
      private readonly IFolderBrowserControlViewModel recordingsDirectoryViewModel;
      private readonly PropertyObserver<IFolderBrowserControlViewModel> recordingPathPropertyObserver;

      public ExportFolderControlViewModel(
         IRecordingsDirectorySetting recordingsDirectorySetting,
         IOpenExportFolderSetting openExportFolderSetting,
         Func<IFolderBrowserControlViewModel> folderBrowserControlViewModelProvider)
      {
         this.recordingsDirectorySetting = recordingsDirectorySetting;
         this.openExportFolderSetting = openExportFolderSetting;

         // The provider is called once, and this same instance is exposed through
         // RecordingsDirectoryViewModel and watched by the observer below.
         recordingsDirectoryViewModel = folderBrowserControlViewModelProvider();
         // The path is seeded before the handler is registered, so this initial assignment is not
         // written back to the setting.
         recordingsDirectoryViewModel.Path = recordingsDirectorySetting.Value;
         recordingsDirectoryViewModel.BrowserDescription = Properties.Resources.CustomizeControlViewModel_ExportFolderDescription;

         recordingPathPropertyObserver = new PropertyObserver<IFolderBrowserControlViewModel>(RecordingsDirectoryViewModel);
         // After registration, every change to the browser's Path runs RecordingsDirectoryChanged.
         recordingPathPropertyObserver.RegisterHandler(source => source.Path, RecordingsDirectoryChanged);
      }

      public IFolderBrowserControlViewModel RecordingsDirectoryViewModel => recordingsDirectoryViewModel;

      public bool IsOpeningExportFolder
      {
         get => openExportFolderSetting.Value;
         set
         {
            // The setting is written only when the value actually differs.
            if (openExportFolderSetting.Value != value)
            {
               openExportFolderSetting.Value = value;
            }
         }
      }
      private void RecordingsDirectoryChanged(IFolderBrowserControlViewModel browserControlViewModel)
      {
         Log.Info("ControlEvent - Export recordings directory changed to {0}", browserControlViewModel.Path);
         // The path is stored exactly as the browser reports it, with no validation here.
         recordingsDirectorySetting.Value = browserControlViewModel.Path;
      }
   }
}
