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

      /// <summary>
      /// A password box's text can't be bound, so each change is passed to the view model here.
      /// </summary>
      private void OnPasswordChanged(object sender, RoutedEventArgs e)
      {
         if (DataContext is IDigitalSignatureDialogViewModel viewModel)
         {
            viewModel.Password = PasswordPasswordBox.Password;
         }
      }

      private void OnConfirmPasswordChanged(object sender, RoutedEventArgs e)
      {
         if (DataContext is IDigitalSignatureDialogViewModel viewModel)
         {
            viewModel.ConfirmPassword = ConfirmPasswordPasswordBox.Password;
         }
      }
   }
}
