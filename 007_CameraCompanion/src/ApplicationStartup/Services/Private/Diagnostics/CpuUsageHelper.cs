/*
 * Reads cumulative CPU times through native calls and converts them to managed types. It returns
 * null whenever a read fails, so callers can skip that sample. Process times arrive as FILETIME
 * structures and are turned into a 64-bit tick count, then into DateTime or TimeSpan.
 */
namespace CameraCompanion.ApplicationStartup.Services.Private.Diagnostics
{
    using Telvonex.Core;
    using Telvonex.Core.Logging;
    using System;
    using System.Diagnostics;
    using System.Runtime.InteropServices.ComTypes;

    internal class CpuUsageHelper : ICpuUsageHelper
    {
        public SystemTimingInfo GetSystemTimes()
        {
            if (!NativeMethods.GetSystemTimes(out var idle, out var kernel, out var user))
            {
                return null;
            }
            return new SystemTimingInfo(idle, kernel, user);
        }

        /// <summary>
        /// Retrieves a <see cref="ProcessTimingInfo" /> object with creation, exit, kernel and user timings.
        /// </summary>
        /// <returns>The process timings..</returns>
        public ProcessTimingInfo GetCurrentProcessTimeInfo()
        {
            IntPtr handle;
            try
            {
                handle = Process.GetCurrentProcess().Handle;
            }
            catch (InvalidOperationException e)
            {
                // The failure is only logged; returning null makes CpuUsage produce no result for
                // this sample.
                Log.Warn("Could not retrieve current process. {0}", e);
                return null;
            }

            if (NativeMethods.GetProcessTimes(
                handle, out var creationTime, out var exitTime, out var kernelTime, out var userTime))
            {
                // An all-zero exit time becomes DateTime.MinValue here and is then reported as a
                // null ExitTime.
                DateTime? exitDT = GetDateTimeFromFiletime(exitTime);

                return new ProcessTimingInfo(
                    GetDateTimeFromFiletime(creationTime),
                    exitDT != DateTime.MinValue ? exitDT : null,
                    GetTimeSpanFromFileTime(kernelTime),
                    GetTimeSpanFromFileTime(userTime));
            }
            return null;
        }

        private static DateTime GetDateTimeFromFiletime(FILETIME fileTime)
        {
            // An all-zero FILETIME maps to DateTime.MinValue as a not-set marker, instead of the
            // 1601 epoch that FromFileTimeUtc would give.
            if (fileTime.dwHighDateTime == 0 && fileTime.dwLowDateTime == 0)
            {
                return DateTime.MinValue;
            }
            return DateTime.FromFileTimeUtc(FileTimeToLong(fileTime));
        }

        private static TimeSpan GetTimeSpanFromFileTime(FILETIME time)
        {
            FILETIME timeDateSinceEpoch = new FILETIME();
            // Both operands go through GetDateTimeFromFiletime; the all-zero one yields
            // DateTime.MinValue.
            return GetDateTimeFromFiletime(time).Subtract(GetDateTimeFromFiletime(timeDateSinceEpoch));
        }

        private static long FileTimeToLong(FILETIME fileTime)
        {
            // The int halves are reread as unsigned. A low part with its top bit set, such as -1,
            // then adds 0xFFFFFFFF instead of sign-extending and filling the high half with ones.
            byte[] ftl = BitConverter.GetBytes(fileTime.dwLowDateTime);
            byte[] fth = BitConverter.GetBytes(fileTime.dwHighDateTime);

            UInt32 uiLow = BitConverter.ToUInt32(ftl, 0);
            long ret = BitConverter.ToUInt32(fth, 0);

            ret <<= 32;
            ret |= (long)uiLow;

            return ret;
        }
    }
}
