/*
 * Validated time of day. Hours run 0 to 24 and minutes 0 to 59, but hour 24 is allowed only as
 * 24:00, which marks day end. For example, 23:59 and 24:00 pass, while 24:30 is rejected.
 */
using Telvonex.Core.Contracts;

namespace CameraCompanion.Devices.Schedules
{
    public class Time
    {
        public Time(int hour, int minute)
        {
            Parameter.Requires(CheckTimeValidity(hour, minute));
            Hour = hour;
            Minute = minute;
        }

        public int Hour { get; }

        public int Minute { get; }

        private static bool CheckTimeValidity(int hour, int minute)
        {
            if(hour < 0 || hour > 24)
            {
                return false;
            }

            if(minute < 0 || minute > 59)
            {
                return false;
            }

            if(hour == 24 && minute != 0)
            {
                return false;
            }

            return true;
        }
    }
}
