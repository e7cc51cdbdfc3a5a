namespace CameraCompanion.Wizard.Dialog.Private.ViewModel
{
    /// <summary>
    /// Implemented by WizardDialogViewModel.
    /// </summary>
    internal interface IWizardDialogViewModel
    {
    }
}
