/*
 * Drives the dialog that adds a new weekly recording schedule to a device or edits an existing
 * one. The constructor builds the seven weekday toggles in the current culture's week order. It
 * then fills the fields from defaults or from the schedule being edited, and registers validators
 * for the name and both time texts. The time setters turn valid text into the startTime and
 * endTime fields, and those fields are what gets saved. OK warns about a duplicate name, then runs
 * the save behind a progress dialog. An edit is saved by removing the old schedule and adding it
 * again under its old id, and the saved result is exposed as NewSchedule.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using Telvonex.UI.Telemetry;
using Telvonex.Vapix;
using CameraCompanion.Common.UI.Progress;
using CameraCompanion.Devices;
using Common.Help;
using Common.Telemetering;
using CameraCompanion.Properties;

namespace CameraCompanion.Recordings.Schedules.Private
{
    class AddEditScheduleDialogViewModel : HelpEnabledDialogViewModelBase, IAddEditScheduleDialogViewModel
    {
        public AddEditScheduleDialogViewModel(AddEditScheduleDialogParameters parameters,
                                              IHelpService helpService,
                                              IRecordScheduleService scheduleService,
                                              IViewService viewService,
                                              IProgressService progressService,
                                              IDayOfWeekNameBuilder dayOfWeekNameBuilder)
            : base(HelpId.AddOrEditScheduleDialog, helpService)
        {
            // Only parameters is checked here; the injected services are stored as given.
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(parameters, nameof(parameters));

            this.device = parameters.Device;
            this.scheduleToUpdate = parameters.ScheduleToUpdate;
            this.schedules = parameters.Schedules;
            this.scheduleService = scheduleService;
            this.viewService = viewService;
            this.progressService = progressService;
            this.dayOfWeekNameBuilder = dayOfWeekNameBuilder;

            // Weekdays must exist before SetInitialValues, because both SetNewValues and
            // SetExistingValues loop over it to set each day's selection.
            Weekdays = CreateAndPopulateWeekdays();

            SetInitialValues();

            // The validator is created only after the initial values are set, which works because
            // SetInitialValues writes the startTime and endTime fields directly and never goes
            // through the string setters that use it.
            dateTimeValidator = new DateTimeValidator();

            // Both time properties share this one validator instance, so they also share its
            // ErrorMessage.
            RegisterValidators();
        }

        public ObservableCollection<WeekdayViewModel> Weekdays { get; private set; }

        public string Title => scheduleToUpdate == null ? Resources.AddSchedule_Title : Resources.EditSchedule_Title;

        public string Name { get => Get<string>(); set => Set(value); }

        public bool IsEntireDayChecked { get => Get<bool>(); set => Set(value); }

        public bool IsSpecifyTimeChecked { get => Get<bool>(); set => Set(value); }

        public string StartTimeString
        {
            // Once the user has typed anything, the raw text is returned, even when it is invalid,
            // so the validator sees what was typed. Until then the stored TimeSpan is formatted,
            // so 8 hours shows as "08:00" or "8:00 AM" depending on culture.
            get => startTimeString ?? ToDateTimeString(startTime);
            set
            {
                Log.Debug("StartTime set to {0}", value);
                startTimeString = value;
                // Invalid text is kept for display, but startTime keeps its previous valid value.
                if (dateTimeValidator.Validate(value))
                {
                    startTime = ParseTimeString(value);
                }

                NotifyAllPropertiesChanged();
            }
        }

        public string EndTimeString
        {
            get => endTimeString ?? ToDateTimeString(endTime);
            set
            {
                Log.Debug("EndTime set to {0}", value);
                endTimeString = value;
                if (dateTimeValidator.Validate(value))
                {
                    var endTimespan = ParseTimeString(value);
                    // A midnight end such as "00:00" parses to zero ticks and is stored as one
                    // full day. So 08:00 to 00:00 becomes 8h to 24h, which is the same form that
                    // EndOfDay and the entire-day check in SetExistingValues use.
                    if (endTimespan.Ticks == 0)
                    {
                        endTimespan = endTimespan.Add(TimeSpan.FromDays(1));
                    }

                    endTime = endTimespan;
                }

                NotifyAllPropertiesChanged();
            }
        }

        public WeeklySchedule NewSchedule { get; private set; }

        protected override bool OnValidate()
        {
            // Rejects the dialog with a warning when all seven day toggles are cleared, before the
            // base validation runs.
            if (!Weekdays.Any(day => day.IsSelected))
            {
                viewService.ShowMessageBoxWithTelemetry(this,
                                                        Resources.AddSchedule_NoDaySelected,
                                                        Title,
                                                        MessageBoxButton.OK,
                                                        MessageBoxImage.Warning,
                                                        TelemetryResources.NoDaySelected);

                return false;
            }
            return base.OnValidate();
        }

        protected override async Task<bool> OnOkAsync()
        {
            // A duplicate name is only a warning. Choosing OK continues and saves under the same
            // name, while any other answer keeps the dialog open.
            if (CheckExistingScheduleName())
            {
                var result = viewService.ShowMessageBoxWithTelemetry(this,
                                                        Resources.AddSchedule_NameAlreadyExists.FormatUI(Name),
                                                        Title,
                                                        MessageBoxButton.OKCancel,
                                                        MessageBoxImage.Information,
                                                        TelemetryResources.NameAlreadyExist);

                if (result != MessageBoxResult.OK)
                {
                    return false;
                }
            }

            // AddOrUpdateScheduleAsync() is invoked while the arguments are evaluated, so the save
            // is already running when its task is handed to the progress dialog.
            var isScheduleUpdated =
                await progressService.ShowProgressDialogAsync(this,
                                                              AddOrUpdateScheduleAsync(),
                                                              Title,
                                                              Resources.Schedule_SavingSchedule,
                                                              Resources.Schedule_SaveScheduleFailed,
                                                              result => result);

            return isScheduleUpdated;
        }

        /// <summary>
        /// Names are matched without regard to case. When editing, the schedule's own entry is
        /// skipped by id, so renaming "Night" to "NIGHT" passes, but adding "night" while "Night"
        /// exists is flagged.
        /// </summary>
        private bool CheckExistingScheduleName()
        {
            if (scheduleToUpdate == null)
            {
                return schedules.Any(schedule => string.Compare(schedule.Name, Name, StringComparison.OrdinalIgnoreCase)== 0);
            }

            return schedules.Where(schedule => schedule.Id != scheduleToUpdate.Id).Any(schedule => string.Compare(schedule.Name, Name, StringComparison.OrdinalIgnoreCase) == 0);
        }

        private void SetInitialValues()
        {
            if (scheduleToUpdate == null)
            {
                SetNewValues();
            }
            else
            {
                SetExistingValues();
            }

            NotifyAllPropertiesChanged();
        }

        private void SetNewValues()
        {
            // A new schedule starts in specify-time mode at 08:00 to 17:00, with every day
            // selected.
            IsSpecifyTimeChecked = true;
            Name = Resources.AddSchedule_NewSchedule;

            startTime = DefaultStartTime;
            endTime = DefaultEndTime;

            foreach (var weekday in Weekdays)
            {
                weekday.IsSelected = true;
            }
        }

        private void SetExistingValues()
        {
            // The entire-day option is chosen only when the start is exactly zero and the end's
            // Days part is 1, for example 0h to 24h. Any other pair selects specify-time.
            if (scheduleToUpdate.StartTime.Ticks == 0 && scheduleToUpdate.EndTime.Days == 1)
            {
                IsEntireDayChecked = true;
            }
            else
            {
                IsSpecifyTimeChecked = true;
            }

            Name = scheduleToUpdate.Name;
            startTime = scheduleToUpdate.StartTime;
            endTime = scheduleToUpdate.EndTime;
            foreach (var weekday in Weekdays)
            {
                // Each toggle is selected only if its day appears in the stored schedule's Days.
                weekday.IsSelected = scheduleToUpdate.Days.Contains(weekday.Day);
            }
        }

        private ObservableCollection<WeekdayViewModel> CreateAndPopulateWeekdays()
        {
            var weekdays = new ObservableCollection<WeekdayViewModel>();
            var firstDayOfWeek = CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
            // The index wraps modulo 7. For a culture whose week starts on Monday (1), i = 6 gives
            // (1 + 6) % 7 = 0, so Sunday ends up last.
            for (var i = 0; i < 7; i++)
            {
                var day = (DayOfWeek)(((int)firstDayOfWeek + i) % 7); //Because cultures may start a week on a different day than sunday.
                weekdays.Add(new WeekdayViewModel(day, dayOfWeekNameBuilder.MakeWeekdayAbbreviation(day)));
            }

            return weekdays;
        }

        private void RegisterValidators()
        {
            RegisterValidators(() => Name, new ScheduleNameValidator());
            RegisterValidators(() => StartTimeString, dateTimeValidator);
            RegisterValidators(() => EndTimeString, dateTimeValidator);
        }

        private async Task<bool> AddOrUpdateScheduleAsync()
        {
            // The entire-day option overrides whatever times were typed, setting 0h to 24h just
            // before saving.
            if (IsEntireDayChecked)
            {
                startTime = StartOfDay;
                endTime = EndOfDay;
            }

            try
            {
                // An edit is saved as a removal followed by an add. If the add throws, the method
                // returns false after the removal has already been sent.
                if (scheduleToUpdate != null)
                {
                    await RemoveScheduleAsync();
                }

                await AddScheduleAsync();
            }
            catch (VapixException exception)
            {
                Log.Warn("Failed to add or update schedule, {0}", exception);
                return false;
            }

            return true;
        }

        private static TimeSpan ParseTimeString(string dateTimeStr)
        {
            // NoCurrentDateDefault keeps the date part at its minimum, so only the time of day is
            // taken, for example "5:30 PM" gives 17:30. The input has already passed the
            // validator's exact formats.
            return DateTime.Parse(dateTimeStr, CultureInfo.CurrentCulture, DateTimeStyles.NoCurrentDateDefault).TimeOfDay;
        }

        private async Task RemoveScheduleAsync()
        {
            Log.Info("Removing schedule {0} on device {1}", scheduleToUpdate.Id, device);
            await scheduleService.RemoveRecordScheduleAsync(device, scheduleToUpdate.Id);
        }

        private async Task AddScheduleAsync()
        {
            // This is null for a new schedule; an edited schedule is added again under its
            // existing id.
            var scheduleId = scheduleToUpdate?.Id;

            Log.Info("Adding schedule with id {0} start time {1} and end time {2} on device {3}",
                     scheduleId,
                     StartTimeString,
                     EndTimeString,
                     device);

            // The days are collected in display order, which follows the culture's week order and
            // not DayOfWeek order.
            var days = Weekdays.Where(day => day.IsSelected).Select(day => day.Day).ToList();

            var schedule = new WeeklySchedule(Name, startTime, endTime, new ReadOnlyCollection<DayOfWeek>(days), scheduleId);
            // When the service returns null, the id is taken from the submitted schedule instead,
            // which is the old id when editing and null when adding.
            var newScheduleId = (await scheduleService.AddRecordScheduleAsync(device, schedule)) ?? schedule.Id;

            NewSchedule = new WeeklySchedule(schedule.Name,
                                             schedule.StartTime,
                                             schedule.EndTime,
                                             schedule.Days,
                                             newScheduleId);
        }

        /// <summary>
        /// The span is added to DateTime.MinValue before formatting, so a full-day span rolls over
        /// to midnight, and EndOfDay prints as "00:00" in a 24-hour culture.
        /// </summary>
        private static string ToDateTimeString(TimeSpan timeSpan)
        {
            var time = DateTime.MinValue;
            time = time.Add(timeSpan);
            return time.ToString(DateTimeFormatInfo.CurrentInfo?.ShortTimePattern, CultureInfo.CurrentCulture);
        }

        private readonly Device device;
        private readonly IRecordScheduleService scheduleService;
        private readonly IViewService viewService;
        private readonly IProgressService progressService;
        private readonly IDayOfWeekNameBuilder dayOfWeekNameBuilder;
        private readonly DateTimeValidator dateTimeValidator;
        /// <summary>
        /// When this is null the dialog is in add mode, which decides the title, the duplicate-name
        /// check, the initial values and whether a removal happens first.
        /// </summary>
        private readonly WeeklySchedule scheduleToUpdate;
        private readonly IEnumerable<SelectableScheduleViewModel> schedules;
        /// <summary>
        /// These two fields hold the values that are actually saved; endTime can be a full day
        /// (24h).
        /// </summary>
        private TimeSpan startTime;
        private TimeSpan endTime;
        /// <summary>
        /// Both text fields stay null until the user types, which makes the getters fall back to
        /// formatting the stored times.
        /// </summary>
        private string endTimeString;
        private string startTimeString;

        private static readonly TimeSpan DefaultStartTime = TimeSpan.FromHours(8);
        private static readonly TimeSpan DefaultEndTime = TimeSpan.FromHours(17);
        private static readonly TimeSpan StartOfDay = TimeSpan.FromHours(0);
        /// <summary>
        /// A whole day rather than 23:59, matching both the midnight handling in EndTimeString and
        /// the entire-day check.
        /// </summary>
        private static readonly TimeSpan EndOfDay = TimeSpan.FromDays(1);
    }
}
