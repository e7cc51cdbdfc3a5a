using System.Windows;

namespace CameraCompanion.Recordings.Export.DigitalSignature
{
   /// <summary>
   /// Interaction logic for DigitalSignatureDialog.xaml
   /// </summary>
   partial class DigitalSignatureDialog
   {
      public DigitalSignatureDialog()
      {
         InitializeComponent();
      }
   }
}
