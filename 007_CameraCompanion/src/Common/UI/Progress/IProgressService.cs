/*
 * Four overloads wrap a task in a progress dialog: with or without a host view model, and for a
 * plain Task or a Task<T>. Each returns its own Task, so callers await the dialog call rather than
 * only the task they pass in.
 */
using System;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;

namespace CameraCompanion.Common.UI.Progress
{
    /// <summary>
    /// Shows a progress dialog while a task runs.
    /// </summary>
    internal interface IProgressService
    {
        /// <summary>
        /// Everything after description is optional and nullable; minimumDialogShowTime is a
        /// nullable TimeSpan that defaults to null. Several optional parameters share types, so
        /// named arguments keep calls unambiguous.
        /// </summary>
        Task ShowProgressDialogAsync(IViewModelBase hostViewModel, Task task, string title, string description, string errorMessage = null, IProgressNotifier<double> progressNotifier = null, Action cancelAction = null, bool showErrorOutsideSite = false, TimeSpan? minimumDialogShowTime = null);

        /// <summary>
        /// Same parameters and defaults as the host overload above, without hostViewModel.
        /// </summary>
        Task ShowProgressDialogAsync(Task task, string title, string description, string errorMessage = null, IProgressNotifier<double> progressNotifier = null, Action cancelAction = null, bool showErrorOutsideSite = false, TimeSpan? minimumDialogShowTime = null);

        /// <summary>
        /// isResultSuccess takes the finished result and returns a bool. It sits before
        /// progressNotifier, so positional arguments after errorMessage line up differently than in
        /// the untyped overloads.
        /// </summary>
        Task<T> ShowProgressDialogAsync<T>(IViewModelBase hostViewModel, Task<T> task, string title, string description, string errorMessage = null, Func<T, bool> isResultSuccess = null, IProgressNotifier<double> progressNotifier = null, Action cancelAction = null, bool showErrorOutsideSite = false, TimeSpan? minimumDialogShowTime = null);

        Task<T> ShowProgressDialogAsync<T>(Task<T> task, string title, string description, string errorMessage = null, Func<T, bool> isResultSuccess = null, IProgressNotifier<double> progressNotifier = null, Action cancelAction = null, bool showErrorOutsideSite = false, TimeSpan? minimumDialogShowTime = null);
    }
}
