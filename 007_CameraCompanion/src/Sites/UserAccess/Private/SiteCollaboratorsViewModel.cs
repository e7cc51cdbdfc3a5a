/*
 * Keeps a list of collaborator view models in step with a user-access service. The list is loaded
 * once when the view loads, then kept current from change notifications, and the user can add,
 * remove or reload collaborators through commands. Every read or change of the list and the
 * contact addresses, including notification handling, runs under one async lock, so a cloud load,
 * a pushed change and a user action cannot interleave. Unload stops the subscription, then
 * disposes and clears the view models. Add and remove report a null or false service result with
 * an error message.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Telemetry;
using Telvonex.UI.UIDispatcher;
using CameraCompanion.NorraRia.Users;
using CameraCompanion.Common.Service.Dialog.ErrorMessage;
using CameraCompanion.Properties;
using Common;
using Common.Extensions;
using Common.Telemetering;

namespace CameraCompanion.Sites.UserAccess.Private
{
	[SingleInstance]
	internal sealed class SiteCollaboratorsViewModel : ViewModelBase, ISiteCollaboratorsViewModel
	{
		/// <summary>
		/// Serialises load, unload, the three commands and notification handling against each
		/// other.
		/// </summary>
		private readonly AsyncLock collaboratorLock;
		private readonly Func<Collaborator, ICollaboratorViewModel> collaboratorViewModelProvider;
		private readonly Func<IImmutableList<string>, IAddCollaboratorDialogViewModel> addCollaboratorDialogProvider;
		private readonly IUserAccessService userAccessService;
		private readonly IViewService viewService;
		private readonly IErrorMessageService errorMessageService;
		/// <summary>
		/// Addresses offered in the add dialog; filled on load and reload, reset to empty on
		/// unload.
		/// </summary>
		private IImmutableList<string> contacts;
		/// <summary>
		/// Assigned only after the initial load has filled the list; null again after unload.
		/// </summary>
		private IDisposable? collaboratorSubscription;

		public SiteCollaboratorsViewModel(Func<Collaborator, ICollaboratorViewModel> collaboratorViewModelProvider, Func<IImmutableList<string>, IAddCollaboratorDialogViewModel> addCollaboratorDialogProvider, IUserAccessService userAccessService, IViewService viewService, IErrorMessageService errorMessageService, IDispatcherService dispatcherService)
		{
			collaboratorLock = new AsyncLock();
			contacts = ImmutableArray<string>.Empty;
			this.collaboratorViewModelProvider = collaboratorViewModelProvider;
			this.addCollaboratorDialogProvider = addCollaboratorDialogProvider;
			this.userAccessService = userAccessService;
			this.viewService = viewService;
			this.errorMessageService = errorMessageService;

			Collaborators = new ConcurrentObservableCollection<ICollaboratorViewModel>(dispatcherService);

			AddCollaboratorCommand = new AsyncCommand(ExecuteAddCollaboratorAsync);
			RemoveCollaboratorCommand = new RelayCommandAsync(ExecuteRemoveCollaboratorAsync);
			// Only reload has a can-execute gate, so it is unavailable during a load or an add;
			// add and remove rely on the lock alone.
			ReloadCollaboratorsCommand = new AsyncCommand(ReloadCollaboratorsExecuteAsync, ReloadCollaboratorsCanExecute);
		}

		public ConcurrentObservableCollection<ICollaboratorViewModel> Collaborators { get; }

		public bool IsLoading { get => Get<bool>(); set => Set(value); }

		public bool IsAdding { get => Get<bool>(); private set => Set(value); }

		public bool HasError { get => Get<bool>(); set => Set(value); }

		public ICommand AddCollaboratorCommand { get; }
		public ICommand RemoveCollaboratorCommand { get; }
		public ICommand ReloadCollaboratorsCommand { get; }

		public override async Task OnLoadedAsync()
		{
			await Log.Context(async () =>
			{
				using (await collaboratorLock.LockAsync())
				{
					Log.Info("Loading collaborator information from cloud");
					IsLoading = true;

					var getResult = await userAccessService.GetCollaboratorsAsync();
					Collaborators.AddRange(getResult.Select(c => collaboratorViewModelProvider(c)));
					// An empty result counts as an error: zero returned collaborators gives
					// HasError true.
					HasError = Collaborators.IsEmpty();

					IsLoading = false;
					Log.Info($"Loaded {Collaborators.Count} collaborator(s) from cloud");

					contacts = userAccessService.ContactAddresses;

					//We should create the collaborator view models from cloud and then subscribe to changes, otherwise we might overwrite more recent model with outdated ones
					collaboratorSubscription = userAccessService.CollaboratorChanged
						.Subscribe(n => HandleCollaboratorChangedAsync(n).FailOnFaulted());
				}
			});
		}

		public override async Task OnUnloadedAsync()
		{
			// The subscription is stopped before waiting for the lock, so no new notification
			// handling starts during teardown.
			collaboratorSubscription?.Dispose();
			collaboratorSubscription = null;

			using (await collaboratorLock.LockAsync())
			{
				// Each view model is disposed here because clearing the collection only drops the
				// references.
				foreach (var vm in Collaborators)
				{
					vm.Dispose();
				}

				Collaborators.Clear();
				contacts = ImmutableArray<string>.Empty;
			}
		}

		private async Task ExecuteAddCollaboratorAsync()
		{
			var availableContacts = contacts.Where(c => Collaborators.All(col => col.Email != c)).ToImmutableArray();
			var addCollaboratorDialogViewModel = addCollaboratorDialogProvider(availableContacts);
			var dialogResult = viewService.ShowDialog<AddCollaboratorDialog>(this, addCollaboratorDialogViewModel);

			// The dialog result is a nullable bool; both null and false mean the user cancelled.
			if (dialogResult != true)
				return;

			using (await collaboratorLock.LockAsync())
			{
				// Rechecked under the lock, so a collaborator added by a notification while the
				// dialog was open is also caught.
				if (Collaborators.Any(c => c.Email.Equals(addCollaboratorDialogViewModel.Email, StringComparison.OrdinalIgnoreCase)))
				{
					ShowErrorMessage(string.Format(CultureInfo.CurrentCulture, Resources.UserAccessViewModel_UserAlreadyHasAccess, addCollaboratorDialogViewModel.Email));
					return;
				}

				// Setting this disables the reload command while the service call runs.
				IsAdding = true;

				var addResult = await userAccessService.AddCollaboratorAsync(addCollaboratorDialogViewModel.Email, addCollaboratorDialogViewModel.SelectedAccessLevel, CancellationToken.None);

				// A null result means access was not granted; the list is left unchanged.
				if (addResult != null)
				{
					Collaborators.Add(collaboratorViewModelProvider(addResult));
				}
				else
				{
					ShowErrorMessage(string.Format(CultureInfo.CurrentCulture, Resources.UserAccessViewModel_FailedToGrantAccessToUser, addCollaboratorDialogViewModel.Email));
				}

				IsAdding = false;
			}
		}

		private async Task ExecuteRemoveCollaboratorAsync(object o)
		{
			// The command parameter is untyped; anything that is not a collaborator view model is
			// ignored.
			if (!(o is ICollaboratorViewModel collaborator))
				return;

			using (await collaboratorLock.LockAsync())
			{
				// The Contains check drops a target already removed by a notification or reload.
				// The confirmation box is shown while the lock is held, so other list operations
				// wait for the answer.
				if (!Collaborators.Contains(collaborator) || !ConfirmRemoveUser(collaborator))
					return;

				bool success = await userAccessService.RemoveCollaboratorAsync(collaborator.Id, CancellationToken.None);

				if (success)
				{
					Collaborators.Remove(collaborator);
				}
				else
				{
					ShowErrorMessage(string.Format(CultureInfo.CurrentCulture, Resources.UserAccessViewModel_FailedToRevokeAccessFromUser, collaborator.Email));
				}
			}
		}

		private bool ReloadCollaboratorsCanExecute() => !IsLoading && !IsAdding;

		private async Task ReloadCollaboratorsExecuteAsync()
		{
			// Set before waiting for the lock so the reload command disables at once, even if
			// another operation holds the lock.
			IsLoading = true;

			using (await collaboratorLock.LockAsync())
			{
				// The service is queried before the old items are cleared, so the previous list
				// stays shown during the call.
				var result = await userAccessService.GetCollaboratorsAsync();

				foreach (var oldItem in Collaborators)
				{
					oldItem.Dispose();
				}
				Collaborators.Clear();

				Collaborators.AddRange(result.Select(collaboratorViewModelProvider));
				contacts = userAccessService.ContactAddresses;

				HasError = Collaborators.IsEmpty();
				IsLoading = false;
			}
		}

		private async Task HandleCollaboratorChangedAsync(CollaboratorChangedNotification notification)
		{
			using (await collaboratorLock.LockAsync())
			{
				// Ids are matched case-insensitively; SingleOrDefault throws if two entries share
				// an Id.
				var collaboratorViewModel = Collaborators.SingleOrDefault(c => c.Id.Equals(notification.Collaborator.Id, StringComparison.OrdinalIgnoreCase));
				switch (notification.CollaboratorChangeType)
				{
					// AddOrUpdate only adds unknown collaborators and leaves an existing view
					// model as it is. A Delete for an unknown Id, and any other change type, does
					// nothing.
					case CollaboratorChangeType.AddOrUpdate when collaboratorViewModel is null:
						Collaborators.Add(collaboratorViewModelProvider(notification.Collaborator));
						break;
					case CollaboratorChangeType.Delete when collaboratorViewModel is not null:
						Collaborators.Remove(collaboratorViewModel);
						break;
				}
			}
		}

		private void ShowErrorMessage(string message)
		{
			errorMessageService.ShowErrorMessage(Resources.FailureCaption_Operation_Error, message, false);
		}

		private bool ConfirmRemoveUser(ICollaboratorViewModel collaboratorViewModel)
		{
			// Falls back to the email when the display name is null, empty or whitespace.
			string displayName = string.IsNullOrWhiteSpace(collaboratorViewModel.DisplayName) ? collaboratorViewModel.Email : collaboratorViewModel.DisplayName;

			// No is the default button, so only an explicit Yes confirms the removal.
			MessageBoxResult confirmResult = viewService.ShowMessageBoxWithTelemetry(this, Resources.RevokeUserAccess_Confirmation.FormatUI(displayName),
				Resources.RevokeUserAccess_Title,
				MessageBoxButton.YesNo,
				MessageBoxImage.Warning,
				MessageBoxResult.No,
				TelemetryResources.RemoveUser);

			return confirmResult == MessageBoxResult.Yes;
		}
	}
}
