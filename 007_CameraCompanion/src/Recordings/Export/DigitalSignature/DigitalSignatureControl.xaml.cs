using Common.DependencyInjection;

namespace CameraCompanion.Recordings.Export.DigitalSignature
{
   /// <summary>
   /// Interaction logic for DigitalSignatureControl.xaml. No code builds its view model, so the view takes it
   /// from the program's container; the view model reads and writes its setting directly.
   /// </summary>
   internal partial class DigitalSignatureControl
   {
      public DigitalSignatureControl()
      {
         InitializeComponent();
         if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
         {
            DataContext = ServiceResolver.Resolve<Private.DigitalSignatureControlViewModel>();
         }
      }
   }
}
