/*
 * Presents one site collaborator with their access level and lets the user change that level.
 * Details are copied at construction, then kept current through the access service's change
 * stream, filtered to this id and to add-or-update changes. Dispose ends that subscription. A role
 * update is sent together with the currently held levels. On success the levels collapse to the
 * chosen role; on failure an error dialog names the collaborator's email. Either way, edit mode
 * ends.
 */
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using CameraCompanion.NorraRia.Users;
using CameraCompanion.Common.Service.Dialog.ErrorMessage;
using CameraCompanion.Properties;
using CameraCompanion.Sites.Access.User;
using System;
using Telvonex.UI.Mvvm;
using System.Globalization;
using System.Collections.Immutable;

namespace CameraCompanion.Sites.UserAccess.Private
{
	internal sealed class CollaboratorViewModel : ViewModelBase, ICollaboratorViewModel, IDisposable
	{
		private readonly IUserAccessService userAccessService;
		private readonly IErrorMessageService errorMessageService;
		private IDisposable collaboratorChangedSubscription;
		/// <summary>
		/// Last full list of levels seen for the collaborator. HighestAccessLevel is derived from
		/// it, and it is sent with role updates.
		/// </summary>
		private IImmutableList<UserAccessLevel> accessLevels;

		public CollaboratorViewModel(
			Collaborator collaborator,
			IUserAccessService userAccessService,
			ICurrentUserService currentUserService,
			IErrorMessageService errorMessageService )
		{
			this.userAccessService = userAccessService;
			this.errorMessageService = errorMessageService;

			Id = collaborator.Id;
			DisplayName = string.Join(" ", collaborator.FirstName, collaborator.LastName);
			Email = collaborator.Email;
			Initials = collaborator.Initials;
			IsPending = collaborator.IsPending;
			// The signed-in user cannot edit their own entry. With no signed-in user the
			// comparison is against null, so any non-null Id stays editable.
			IsEditable = currentUserService.CurrentUser?.Id != Id;

			SetAccessLevels(collaborator.AccessLevels);

			// The command parameter arrives as object and is cast to UserAccessLevel, so the view
			// must bind a UserAccessLevel value.
			UpdateRoleCommand = new RelayCommandAsync((role) =>{ return ExecuteUpdateRoleCommandAsync((UserAccessLevel)role); },null);
			InvertIsEditingCommand = new RelayCommand(() =>{ IsEditing = !IsEditing;});

			collaboratorChangedSubscription = userAccessService.CollaboratorChanged
				.Where(c => c.Collaborator.Id == Id && c.CollaboratorChangeType == CollaboratorChangeType.AddOrUpdate)
				.Subscribe(HandleCollaboratorUpdated);
		}
		public string Id { get; }

		public string DisplayName { get; private set; }

		public string Email { get; }

		public string Initials { get; private set; }

		public bool IsPending
		{
			get => Get<bool>();
			private set => Set(value);
		}

		public bool IsEditing
		{
			get => Get<bool>();
			set => Set(value);
		}

		public bool IsEditable { get; }

		public UserAccessLevel HighestAccessLevel
		{
			get => Get<UserAccessLevel>();
			private set => Set(value);
		}

		public ICommand UpdateRoleCommand { get; }

		public ICommand InvertIsEditingCommand { get; }

		public void Dispose()
		{
			collaboratorChangedSubscription?.Dispose();
			collaboratorChangedSubscription = null;
		}

		private async Task ExecuteUpdateRoleCommandAsync(UserAccessLevel role)
		{
			var succeed = await userAccessService.UpdateCollaboratorRoleAsync(Id, role, accessLevels, CancellationToken.None);

			if (succeed)
			{
				// The whole list is replaced by the single chosen role, so HighestAccessLevel
				// becomes that role until the next change notification.
				SetAccessLevels(ImmutableArray.Create(role));
			}
			else
			{
				errorMessageService.ShowErrorMessage(
					Resources.FailureCaption_Operation_Error,
					string.Format(CultureInfo.CurrentCulture, Resources.UserAccessViewModel_FailedToUpdateRole, Email),
					false);
			}

			IsEditing = false;
		}

		private void HandleCollaboratorUpdated(CollaboratorChangedNotification n)
		{
			DisplayName = string.Join(" ", n.Collaborator.FirstName, n.Collaborator.LastName);
			Initials = n.Collaborator.Initials;
			IsPending = n.Collaborator.IsPending;
			SetAccessLevels(n.Collaborator.AccessLevels);
		}

		private void SetAccessLevels(IImmutableList<UserAccessLevel> newAccessLevels)
		{
			accessLevels = newAccessLevels;
			HighestAccessLevel = newAccessLevels.GetHighestAccessLevel();
		}
	}
}
