/*
 * Backs the go-to-time dialog. When the dialog loads, it shows the clock's position as local time.
 * The typed text is checked by GoToTimeValidationRule, and OK moves the clock to that time of day
 * on the position's current local date.
 */
using System;
using System.Globalization;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Common.Help;
using CameraCompanion.Properties;
using CameraCompanion.Recordings.Playback;

namespace CameraCompanion.Recordings.Timeline.Private.GoToTime.Private {

    internal class GoToTimeDialogViewModel : HelpEnabledDialogViewModelBase, IGoToTimeDialogViewModel {
        private readonly IClockService clockService;
        private readonly string[] supportedFormats;

        public GoToTimeDialogViewModel(IClockService clockService, IHelpService helpService)
            : base(HelpId.TimelineGoToTime, helpService)
        {
            this.clockService = clockService;
            var validationRule = new GoToTimeValidationRule();
            // The formats come from the same rule instance that validates TimeText, so OnOk parses
            // exactly what validation accepts.
            supportedFormats = validationRule.SupportedFormats.ToArray();
            
            RegisterValidators(() => TimeText, validationRule);
        }

        public string TimeText 
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public override void OnLoaded()
        {
            base.OnLoaded();
            DateTime position = clockService.Position;
            TimeText = position.ToLocalTime().ToLongTimeString();
        }

        protected override bool OnOk() 
        {
            DateTime time;
            // NoCurrentDateDefault sets the parsed date part to the earliest date instead of
            // today, so only the TimeOfDay of the result is used below.
            bool timeParsed = DateTime.TryParseExact(TimeText, supportedFormats, CultureInfo.CurrentCulture, DateTimeStyles.NoCurrentDateDefault, out time);
            if (timeParsed)
            {
                Log.Info("ControlEvent - Go to time {0}", TimeText);
                DateTime position = clockService.Position;
                position = position.ToLocalTime();
                // For a position at 14:05 local and input "09:30", the target is 09:30 local on
                // the same date, converted back to UTC for the clock. Unparsable text returns
                // false and leaves the clock untouched.
                DateTime goToTime = position.Date + time.TimeOfDay;
                clockService.MoveToPosition(goToTime.ToUniversalTime());
                return true;
            }
            return false;
        }
    }
}
