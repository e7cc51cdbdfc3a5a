/*
 * Add-collaborator dialog state: suggested contact addresses, an editable email, and a selected
 * UserAccessLevel.
 */
using Telvonex.UI.Mvvm;
using System.Collections.Immutable;
using System.ComponentModel;
using CameraCompanion.Sites.Access.User;

namespace CameraCompanion.Sites.UserAccess.Private
{
    internal interface IAddCollaboratorDialogViewModel : IExtendedDialogViewModelBase, INotifyPropertyChanged
    {
        IImmutableList<string> ContactAddresses { get; }
        string Email { get; set; }

        /// <summary>
        /// Read-only here, so callers cannot set the level through this interface.
        /// </summary>
        UserAccessLevel SelectedAccessLevel { get; }
    }
}
