using Common.DependencyInjection;

namespace CameraCompanion.Recordings.Export.ExportFormatSelection
{
   /// <summary>
   /// Interaction logic for ExportFormatControl.xaml. No code builds its view model, so the view takes it
   /// from the program's container; the view model reads and writes its setting directly.
   /// </summary>
   internal partial class ExportFormatControl
   {
      public ExportFormatControl()
      {
         InitializeComponent();
         if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
         {
            DataContext = ServiceResolver.Resolve<Private.ExportFormatControlViewModel>();
         }
      }
   }
}
