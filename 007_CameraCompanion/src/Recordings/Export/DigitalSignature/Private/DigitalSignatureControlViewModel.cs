/*
 * View model exposing one flag for showing the digital signature options. It reads and writes
 * straight through to an injected setting object and keeps no value of its own.
 */
using CameraCompanion.Recordings.Export.DigitalSignature;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Recordings.Export.DigitalSignature.Private
{
   class DigitalSignatureControlViewModel : ViewModelBase
    {
      private readonly IShowDigitalSignatureOptions showDigitalSignatureOptions;

      public DigitalSignatureControlViewModel(IShowDigitalSignatureOptions showDigitalSignatureOptions)
      {
         this.showDigitalSignatureOptions = showDigitalSignatureOptions;

      }

      public bool ShowDigitalSignatureOptions
      {
         get => showDigitalSignatureOptions.Value;
         set => showDigitalSignatureOptions.Value = value;
      }
   }
}
