/*
 * Shows a modal progress dialog while a task runs, then closes it and reports failures. Each
 * public overload validates its arguments, defaults the success predicate to always true, and
 * passes into the private generic method. That method wires a continuation which, on the UI
 * thread, waits for the minimum display time, closes the dialog, optionally shows an error, and
 * completes a TaskCompletionSource. Only after that wiring does it show the dialog. It then
 * removes the progress subscription and awaits the completion source, so callers resume after the
 * dialog is closed and any error has been shown. The generic overloads finally await the task
 * itself, so its result, exception or cancellation reaches the caller.
 */
namespace CameraCompanion.Common.UI.Progress.Private
{
	using System;
	using System.Threading.Tasks;
	using Telvonex.Core.Contracts;
	using Telvonex.Core.Threading;
	using Telvonex.UI.Mvvm;
	using Telvonex.UI.UIDispatcher;
	using CameraCompanion.Common.Delay;
	using CameraCompanion.Common.Service.Dialog.ErrorMessage;

	internal class ProgressService : IProgressService
	{
		private readonly IDispatcherService dispatcherService;
		/// <summary>
		/// Invoked once per dialog, so each call gets its own view model.
		/// </summary>
		private readonly Func<IProgressDialogViewModel> progressViewModelProvider;
		private readonly IViewService viewService;
		private readonly IErrorMessageService errorMessageService;
		private readonly IDelayService delayService;

		public ProgressService(IViewService viewService, IDispatcherService dispatcherService, Func<IProgressDialogViewModel> progressViewModelProvider, IErrorMessageService errorMessageService, IDelayService delayService)
		{
			this.viewService = viewService;
			this.dispatcherService = dispatcherService;
			this.progressViewModelProvider = progressViewModelProvider;
			this.errorMessageService = errorMessageService;
			this.delayService = delayService;
		}

		public async Task ShowProgressDialogAsync(IViewModelBase hostViewModel, Task task, string title, string description, string errorMessage = null, IProgressNotifier<double> progressNotifier = null, Action cancelAction = null, bool showErrorOutsideSite = false, TimeSpan? minimumTime = null)
		{
			Parameter.RequiresNotNull(hostViewModel, nameof(hostViewModel));
			Parameter.RequiresNotNull(task, nameof(task));
			Parameter.RequiresNotNullOrWhiteSpace(title, nameof(title));
			Parameter.RequiresNotNullOrWhiteSpace(description, nameof(description));

			// The untyped task is adapted to the typed path; its result is never examined because
			// the predicate always returns true.
			await this.ShowProgressDialogAsync(hostViewModel, task.TypedTaskFromTask(), title, description, _ => true, showErrorOutsideSite, minimumTime, errorMessage, progressNotifier, cancelAction);
		}

		public async Task ShowProgressDialogAsync(Task task, string title, string description, string errorMessage = null, IProgressNotifier<double> progressNotifier = null, Action cancelAction = null, bool showErrorOutsideSite = false, TimeSpan? minimumTime = null)
		{
			Parameter.RequiresNotNull(task, nameof(task));
			Parameter.RequiresNotNullOrWhiteSpace(title, nameof(title));
			Parameter.RequiresNotNullOrWhiteSpace(description, nameof(description));

			// A null host makes the private method use the ShowDialog and error-message overloads
			// that take no host view model.
			await this.ShowProgressDialogAsync(null, task.TypedTaskFromTask(), title, description, _ => true, showErrorOutsideSite, minimumTime, errorMessage, progressNotifier, cancelAction);
		}

		public async Task<T> ShowProgressDialogAsync<T>(IViewModelBase hostViewModel, Task<T> task, string title, string description, string errorMessage = null, Func<T, bool> isResultSuccess = null, IProgressNotifier<double> progressNotifier = null, Action cancelAction = null, bool showErrorOutsideSite = false, TimeSpan? minimumTime = null)
		{
			Parameter.RequiresNotNull(hostViewModel, nameof(hostViewModel));
			Parameter.RequiresNotNull(task, nameof(task));
			Parameter.RequiresNotNullOrWhiteSpace(title, nameof(title));
			Parameter.RequiresNotNullOrWhiteSpace(description, nameof(description));

			// Without a predicate, any completed result counts as success, so only faults trigger
			// the error message.
			isResultSuccess = isResultSuccess ?? (_ => true);

			await this.ShowProgressDialogAsync(hostViewModel, task, title, description, isResultSuccess, showErrorOutsideSite, minimumTime, errorMessage, progressNotifier, cancelAction);

			// The task has already finished here. Awaiting it returns its result or rethrows its
			// exception after the dialog is gone.
			return await task;
		}

		public async Task<T> ShowProgressDialogAsync<T>(Task<T> task, string title, string description, string errorMessage = null, Func<T, bool> isResultSuccess = null, IProgressNotifier<double> progressNotifier = null, Action cancelAction = null, bool showErrorOutsideSite = false, TimeSpan? minimumTime = null)
		{
			Parameter.RequiresNotNull(task, nameof(task));
			Parameter.RequiresNotNullOrWhiteSpace(title, nameof(title));
			Parameter.RequiresNotNullOrWhiteSpace(description, nameof(description));

			isResultSuccess = isResultSuccess ?? (_ => true);

			await this.ShowProgressDialogAsync(null, task, title, description, isResultSuccess, showErrorOutsideSite, minimumTime, errorMessage, progressNotifier, cancelAction);
			
			return await task;
		}

		private async Task ShowProgressDialogAsync<T>(IViewModelBase hostViewModel, Task<T> task, string title, string description, Func<T, bool> isResultSuccess, bool showErrorOutsideSite, TimeSpan? minimumTime = null, string errorMessage = null, IProgressNotifier<double> progressNotifier = null, Action cancelAction = null)
		{
			// Completed only at the end of the UI-thread continuation, so awaiting it orders the
			// caller after the dialog close and the error message.
			var resultTaskSource = new TaskCompletionSource<T>();
			// Without a progress notifier, the bar is indeterminate.
			var progressViewModel = this.CreateProgressDialogViewModel(title, description, progressNotifier == null, cancelAction);
			// The wait starts now, alongside the task. If the task takes 200 ms with a minimumTime
			// of 1 s, the dialog stays open about 1 s; if it takes 3 s, the dialog closes at about
			// 3 s.
			var minimumTimeTask = this.CreateWaitTaskAsync(minimumTime);

			minimumTimeTask.FailOnFaulted();
			// This continuation runs whatever the outcome: success, fault or cancellation.
			task.ContinueWith(async t =>
			{
				await dispatcherService.DispatchOnUIThread(async () =>
				{
					await minimumTimeTask;

					progressViewModel.DialogResultCommand.Execute(true);

					// An error is shown only when a message was given and the task was not
					// cancelled. A fault short-circuits before `await task`, so no exception is
					// rethrown here. For example, a Task<bool> with predicate r => r that returns
					// false still shows the error.
					if (errorMessage != null && t.IsCanceled == false && (t.IsFaulted || isResultSuccess(await task) == false))
					{
						this.ShowErrorMessage(hostViewModel, title, errorMessage, showErrorOutsideSite);
					}

					resultTaskSource.TrySetOutcome(task);
				});
			}).FailOnFaulted();

			// Registration happens before the dialog is shown, so progress reported while it is
			// open updates the bar.
			var progressHandler = CreateHandlerAndRegisterForNewProgress(progressNotifier: progressNotifier, dialogViewModel: progressViewModel);

			if (hostViewModel != null)
			{
				this.viewService.ShowDialog<ProgressDialog>(hostViewModel, progressViewModel);
			}
			else
			{
				this.viewService.ShowDialog<ProgressDialog>(progressViewModel);
			}

			// The subscription is removed once ShowDialog returns.
			UnregisterForNewProgress(progressNotifier, progressHandler);
			await resultTaskSource.Task;
		}

		private Task CreateWaitTaskAsync(TimeSpan? minimumTime)
		{
			return Create();

			Task Create()
			{
				// A null minimumTime becomes a zero wait, so the dialog closes as soon as the task
				// finishes.
				return delayService.WaitAsync(minimumTime ?? TimeSpan.Zero);
			}
		}

		private void ShowErrorMessage(IViewModelBase hostViewModel, string title, string errorMessage, bool showErrorOutsideSite)
		{
			if (hostViewModel == null)
			{
				errorMessageService.ShowErrorMessage(title, errorMessage, showErrorOutsideSite);
			}
			else
			{
				errorMessageService.ShowErrorMessage(hostViewModel, title, errorMessage, showErrorOutsideSite);
			}
		}

		private IProgressDialogViewModel CreateProgressDialogViewModel(string title, string description, bool isIndeterminate, Action cancelAction)
		{
			var progressViewModel = this.progressViewModelProvider.Invoke();
			progressViewModel.Title = title;
			progressViewModel.Description = description;
			progressViewModel.IsIndeterminate = isIndeterminate;
			progressViewModel.CancelAction = cancelAction;

			return progressViewModel;
		}

		private static EventHandler<EventArgs<double>> CreateHandlerAndRegisterForNewProgress(IProgressNotifier<double> progressNotifier, IProgressDialogViewModel dialogViewModel)
		{
			if (progressNotifier != null)
			{
				progressNotifier.NewProgress += Handler;
			}

			return Handler;

			// Declared as a local function and returned, so the unregister call can pass an equal
			// delegate to remove the subscription.
			void Handler(object sender, EventArgs<double> e)
			{
				// The value is written directly on whichever thread raises NewProgress.
				dialogViewModel.ProgressValue = e.Data;
			}
		}

		private static void UnregisterForNewProgress(IProgressNotifier<double> progressNotifier, EventHandler<EventArgs<double>> handler)
		{
			if (progressNotifier != null)
			{
				progressNotifier.NewProgress -= handler;
			}
		}
	}
}
