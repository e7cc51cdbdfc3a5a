/*
 * Combines IWindowViewModelBase and IDisposable into one type and adds no members.
 */
using Telvonex.UI.Mvvm;
using System;
namespace CameraCompanion.Wizard.Private.ViewModels
{
    internal interface IWizardWindowViewModel : IDisposable, IWindowViewModelBase
    {
    }
}
