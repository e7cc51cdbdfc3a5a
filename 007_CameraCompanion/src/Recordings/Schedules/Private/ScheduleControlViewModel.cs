/*
 * Backs a schedule list for one device: it shows the device's weekly schedules with per-row active
 * flags and adds, edits and deletes them through the schedule service and dialogs. The constructor
 * fills the list from its parameters. After each accepted change, RefreshScheduleListAsync reads
 * the list from the device again and rebuilds Schedules, carrying the active flags over by id.
 * Delete and edit act on SelectedSchedule, which each rebuild replaces. IsSchedulesUpdated and
 * ScheduleEdits record what changed, so code holding this view model can read them afterwards.
 */
namespace CameraCompanion.Recordings.Schedules.Private
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Telemetry;
    using Telvonex.Vapix;
    using CameraCompanion.Common.Service.Dialog.ErrorMessage;
    using CameraCompanion.Common.UI.Progress;
    using CameraCompanion.Devices;
    using global::Common.Telemetering;
    using System.Windows;
    using global::Common;

    internal class ScheduleControlViewModel : ViewModelBase, IScheduleControlViewModel
    {
        private readonly Device device;
        private readonly IRecordScheduleService scheduleService;
        private readonly IViewService viewService;
        private readonly IErrorMessageService errorMessageService;
        private readonly IProgressService progressService;
        private readonly Func<AddEditScheduleDialogParameters, IAddEditScheduleDialogViewModel> addEditScheduleDialogViewModelProvider;
        /// <summary>
        /// These are ids counted as active in addition to those the device's other video sources
        /// report; deleting any of them is refused.
        /// </summary>
        private readonly IEnumerable<string> additionalActiveScheduleIds;

        public ScheduleControlViewModel(
            ScheduleControlParameters parameters,
            IRecordScheduleService scheduleService,
            IViewService viewService,
            IProgressService progressService,
            Func<AddEditScheduleDialogParameters, IAddEditScheduleDialogViewModel> addEditDialogProvider,
            IErrorMessageService errorMessageService)
        {
            parameters.RequiresNotNull();
            this.scheduleService = scheduleService;
            this.viewService = viewService;
            this.addEditScheduleDialogViewModelProvider = addEditDialogProvider;
            this.errorMessageService = errorMessageService;
            this.progressService = progressService;
            // Each command runs an async handler below, and the handlers read SelectedSchedule
            // when they run, so delete and edit act on whichever row is selected at that moment.
            ScheduleEdits = new List<ScheduleEdit>();
            AddNewScheduleCommand = new RelayCommandAsync(AddNewScheduleAsync);
            DeleteScheduleCommand = new RelayCommandAsync(DeleteSelectedScheduleAsync);
            EditScheduleCommand = new RelayCommandAsync(EditSelectedScheduleAsync);

            this.device = parameters.Device;
            this.Schedules = new ObservableCollection<SelectableScheduleViewModel>();
            // Schedules must exist before this call, because SetSchedules adds its rows to that
            // collection.
            SetSchedules(parameters.Schedules, parameters.ActiveScheduleIds);
            this.additionalActiveScheduleIds = parameters.AdditionalActiveScheduleIds;
        }

        public ICommand AddNewScheduleCommand { get; }

        public ICommand DeleteScheduleCommand { get; }

        public ICommand EditScheduleCommand { get; }

        /// <summary>
        /// Only SetSchedules writes this within the class, at construction; later list rebuilds
        /// leave it as it is.
        /// </summary>
        public bool IsSchedulesChecked
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Set to true after a confirmed add or edit dialog or a completed removal, and never reset
        /// within this class.
        /// </summary>
        public bool IsSchedulesUpdated { get; private set; }

        public ObservableCollection<SelectableScheduleViewModel> Schedules { get; }

        /// <summary>
        /// Grows by one old/new id pair for each accepted edit, in edit order; nothing here removes
        /// entries.
        /// </summary>
        public IList<ScheduleEdit> ScheduleEdits { get; }

        public SelectableScheduleViewModel SelectedSchedule
        {
            get => Get<SelectableScheduleViewModel>();
            set => Set(value);
        }

        /// <summary>
        /// With no schedules the list stays empty and the flag is off; with schedules but no active
        /// ids the list fills and the flag stays off. Otherwise the flag is on even if no id
        /// matches: for schedules A, B, C and active ids [B, X], only B is marked and X is dropped
        /// by the null filter.
        /// </summary>
        private void SetSchedules(IEnumerable<WeeklySchedule> weeklySchedules, IEnumerable<string> activeScheduleIds)
        {
            if (!weeklySchedules.Any())
            {
                this.IsSchedulesChecked = false;
                return;
            }

            foreach (var schedule in weeklySchedules)
            {
                this.Schedules.Add(new SelectableScheduleViewModel(schedule));
            }

            if (!activeScheduleIds.Any())
            {
                this.IsSchedulesChecked = false;
                return;
            }

            this.IsSchedulesChecked = true;

            foreach (var schedule in activeScheduleIds.Select(scheduleId => this.Schedules.FirstOrDefault(s => s.Id == scheduleId)).Where(schedule => schedule != null))
            {
                schedule.IsActive = true;
            }
        }

        private async Task AddNewScheduleAsync()
        {
            Log.Info("ControlEvent - add new schedule");
            // A null existing schedule is passed here, where edit passes the selected one; the
            // live Schedules collection is handed over as well.
            var addEditScheduleDialogViewModel = this.addEditScheduleDialogViewModelProvider(new AddEditScheduleDialogParameters(this.device, this.Schedules, null));
            var result = this.viewService.ShowDialog<AddEditScheduleDialog>(this, addEditScheduleDialogViewModel);
            // Any result other than true leaves the device and the list untouched; on true, the
            // new schedule's id is passed so the rebuild marks it active and selects it.
            if (result == true)
            {
                IsSchedulesUpdated = true;
                await RefreshScheduleListAsync(addEditScheduleDialogViewModel.NewSchedule.Id);
            }
        }

        private async Task DeleteSelectedScheduleAsync()
        {
            Log.Info("ControlEvent - delete selected schedule");
            if (this.ShowDeleteDialogClickedYes())
            {
                try
                {
                    // RemoveSelectedScheduleAsync is called here, so its task has already started
                    // when it is handed to the progress dialog.
                    await this.progressService.ShowProgressDialogAsync(this, RemoveSelectedScheduleAsync(), Properties.Resources.DeleteSchedule_Title,
                        Properties.Resources.Schedule_DeleteSchedule);
                }
                catch (VapixException e)
                {
                    // A VapixException surfacing here is logged and shown with the selected
                    // schedule's name; other exception types are not caught.
                    Log.Warn("Failed to remove schedule {0} Error: {1}", this.SelectedSchedule.Name, e);
                    var message = Properties.Resources.Schedule_DeleteError.FormatUI(this.SelectedSchedule.Name);
                    this.errorMessageService.ShowErrorMessage(this, Properties.Resources.DeleteSchedule_Title, message);
                }
            }
        }

        private bool ShowDeleteDialogClickedYes()
        {
            // The confirmation text names the selected schedule, and only a Yes result lets the
            // removal go ahead.
            var message = Properties.Resources.DeleteSchedule_Confirmation.FormatUI(this.SelectedSchedule.Name);

            return this.viewService.ShowMessageBoxWithTelemetry(this, message, Properties.Resources.DeleteSchedule_Title,
                MessageBoxButton.YesNo, MessageBoxImage.Question,
                TelemetryResources.DeleteSchedule) == MessageBoxResult.Yes;
        }

        private async Task RemoveSelectedScheduleAsync()
        {
            // The guard runs before any device call, so a schedule that is still in use elsewhere
            // is not removed; an information box is shown instead.
            if (await IsOkToDeleteSelectedScheduleAsync())
            {
                await this.scheduleService.RemoveRecordScheduleAsync(this.device, this.SelectedSchedule.Id);
                this.IsSchedulesUpdated = true;
                // No id is passed, so after the rebuild SelectedSchedule becomes null unless some
                // schedule has a null Id.
                await RefreshScheduleListAsync();
            }
            else
            {
                this.viewService.ShowMessageBoxWithTelemetry(this, Properties.Resources.DeleteSchedule_NotAllowed, Properties.Resources.DeleteSchedule_Title, MessageBoxButton.OK,
                   MessageBoxImage.Information, TelemetryResources.DeleteNotAllowed);
            }
        }

        private async Task<bool> IsOkToDeleteSelectedScheduleAsync()
        {
            // Deletion is allowed only when the selected id is absent both from the ids the other
            // video sources report as active and from additionalActiveScheduleIds; a match in
            // either blocks it. The query runs with no cancellation.
            var otherVideoSourcesActiveScheduleIds = await this.scheduleService.GetOtherVideoSourcesActiveScheduleIdsAsync(this.device, CancellationToken.None);
            return !otherVideoSourcesActiveScheduleIds.Any(id => id == this.SelectedSchedule.Id) &&
                   !this.additionalActiveScheduleIds.Contains(this.SelectedSchedule.Id);
        }

        private async Task EditSelectedScheduleAsync()
        {
            Log.Info("ControlEvent - edit selected schedule");
            // The selected schedule is handed to the dialog as the one being edited, together with
            // the full list.
            var addEditScheduleDialogViewModel = this.addEditScheduleDialogViewModelProvider(new AddEditScheduleDialogParameters(this.device, this.Schedules, SelectedSchedule.Schedule));
            // This must be the ID before the edit
            var oldScheduleId = SelectedSchedule.Id;
            var result = this.viewService.ShowDialog<AddEditScheduleDialog>(this, addEditScheduleDialogViewModel);
            if (result == true)
            {
                IsSchedulesUpdated = true;

                // The entry pairs the id captured before the dialog with the id the dialog reports
                // afterwards, stamped in UTC.
                ScheduleEdits.Add(new ScheduleEdit()
                {
                    OldId = oldScheduleId,
                    NewId = addEditScheduleDialogViewModel.NewSchedule.Id,
                    EditTimestamp = DateTime.UtcNow
                });

                var scheduleId = addEditScheduleDialogViewModel.NewSchedule.Id;
                // Passing the resulting id keeps the edited schedule active and selected even when
                // its id differs from the old one.
                await RefreshScheduleListAsync(scheduleId);
            }
        }

        /// <summary>
        /// Failures that pass IsNotFatal are logged and swallowed, leaving Schedules as it was, so
        /// a caller that has already set IsSchedulesUpdated keeps that flag even though the list is
        /// stale.
        /// </summary>
        private async Task RefreshScheduleListAsync(string selectScheduleId = null)
        {
            try
            {
                var response = await this.scheduleService.ListRecordSchedulesAsync(this.device, CancellationToken.None);
                HandleListSchedulesResponse(response, selectScheduleId);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Failed to list schedules for device {this.device}. {e}.");
            }
        }

        private void HandleListSchedulesResponse(IEnumerable<WeeklySchedule> result, string selectScheduleId)
        {
            // Active flags survive the rebuild by id. Example: A and B are active and B is edited
            // into B2, with selectScheduleId B2; the id set becomes {A, B, B2}, the new list marks
            // A and B2 active, and B matches nothing. Ids of deleted schedules drop out the same
            // way.
            var idOfRecordingInProgressSchedules = this.Schedules.Where(s => s.IsActive).Select(s => s.Id).ToList();

            if (!string.IsNullOrWhiteSpace(selectScheduleId))
            {
                idOfRecordingInProgressSchedules.Add(selectScheduleId);
            }

            // Clearing and re-adding replaces every row object, so earlier row references,
            // including the old selection, no longer belong to the list.
            this.Schedules.Clear();
            foreach (var schedule in result)
            {
                var scheduleViewModel = new SelectableScheduleViewModel(schedule)
                {
                    IsActive = idOfRecordingInProgressSchedules.Contains(schedule.Id)
                };

                this.Schedules.Add(scheduleViewModel);
            }

            // The selection is reset on every rebuild; an id that matches no schedule leaves it
            // null.
            SelectedSchedule = this.Schedules.FirstOrDefault(schedule => schedule.Id == selectScheduleId);
        }
    }
}
