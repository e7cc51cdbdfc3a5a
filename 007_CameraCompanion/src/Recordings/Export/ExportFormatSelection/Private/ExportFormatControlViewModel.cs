/*
 * Radio-button style choice between ASF and MP4 export, backed by a setting that stores the
 * format. Each getter compares the stored format. Setting one to true stores a new serializable
 * value and notifies all properties, so the other option updates too.
 */
using CameraCompanion.Recordings.Export.Private.RecordingExport;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Recordings.Export.ExportFormatSelection.Private
{
   class ExportFormatControlViewModel : ViewModelBase
    {
      private readonly IExportFormatSetting exportFormatSetting;

      public ExportFormatControlViewModel(IExportFormatSetting exportFormatSetting)
      {
         this.exportFormatSetting = exportFormatSetting;
      }

      public bool IsAsfFormatSelected
      {
         get => exportFormatSetting.Value.ExportFormat == ExportFormat.Asf;
         set
         {
            // A false assignment is ignored, because the previous option is cleared when another
            // one is set to true.
            if (!value)
            {
               return;
            }

            exportFormatSetting.Value = new ExportFormatSerializable { ExportFormat = ExportFormat.Asf };
            NotifyAllPropertiesChanged();
         }
      }

      public bool IsMp4FormatSelected
      {
         get => exportFormatSetting.Value.ExportFormat == ExportFormat.Mp4;
         set
         {
            if (!value)
            {
               return;
            }

            exportFormatSetting.Value = new ExportFormatSerializable { ExportFormat = ExportFormat.Mp4 };
            NotifyAllPropertiesChanged();
         }
      }
   }
}
