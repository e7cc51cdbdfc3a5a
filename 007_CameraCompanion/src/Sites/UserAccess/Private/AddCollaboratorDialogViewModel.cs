/*
 * Dialog model for adding a collaborator. It holds the email and the chosen access level, starting
 * at Viewer, and exposes the contact addresses it was given. The email validator is registered
 * against Email and checked again in OnOk, which returns false for an email the validator rejects.
 */
using System.Collections.Immutable;
using Telvonex.Core.Localization.Translation;
using Telvonex.UI.Mvvm;
using CameraCompanion.Common.UI.ValidationRules;
using CameraCompanion.Sites.Access.User;
using Common.Help;

namespace CameraCompanion.Sites.UserAccess.Private
{
    [Translated]
    internal class AddCollaboratorDialogViewModel : HelpEnabledDialogViewModelBase, IAddCollaboratorDialogViewModel
    {
        private readonly IEmailValidator emailValidator;

        public AddCollaboratorDialogViewModel(IImmutableList<string> contactAddresses, IEmailValidator emailValidator, IHelpService helpService) : base(HelpId.AddCollaboratorDialog, helpService)
        {
            this.emailValidator = emailValidator;
            ContactAddresses = contactAddresses;
                
            SelectedAccessLevel = UserAccessLevel.Viewer;
            // The lambda identifies the Email property that this validator is registered against.
            RegisterValidators(() => Email, emailValidator);
        }

        public IImmutableList<string> ContactAddresses { get; }

        public string? Email
        {
            get => Get<string?>();
            set => Set(value);
        }

        public UserAccessLevel SelectedAccessLevel
        {
            get => Get<UserAccessLevel>();
            set => Set(value);
        }

        protected override bool OnOk()
        {
            return emailValidator.Validate(Email);
        }
    }
}
