/*
 * Keeps the system and display awake and turns off the screen saver while full screen runs, then
 * restores both. Each call is guarded by a flag under a lock, so repeated calls to either method
 * do nothing. The screen saver is turned back on only if it was active when sleep was first
 * prevented.
 */
using Telvonex.Core.Logging;
using Common.Platform;

namespace CameraCompanion.LiveView.FullScreen.Private
{
    internal class PowerModeService : IPowerModeService
    {
        /// <summary>
        /// Win32 SPIF_SENDCHANGE flag, which broadcasts the setting change to other windows.
        /// </summary>
        private const uint SendWinIniChange = 0x0002;

        private readonly object syncRoot = new object();

        private bool preventsSleepMode;
        /// <summary>
        /// Screen saver state recorded in PreventSleepMode and used by ResumeDefaultMode to decide
        /// whether to turn it back on.
        /// </summary>
        private bool screenSaverIsActive;

        public void PreventSleepMode()
        {
            lock (syncRoot)
            {
                if (!preventsSleepMode)
                {
                    preventsSleepMode = true;

                    // Continues makes the requirements last until the next call, and a return
                    // value of 0 means the call failed.
                    var result = NativeMethods.SetThreadExecutionState(
                        ExecutionState.SystemRequired |
                        ExecutionState.DisplayRequired |
                        ExecutionState.Continues);

                    screenSaverIsActive = GetScreenSaverActive();
                    if (screenSaverIsActive)
                    {
                        SetScreenSaverActive(false);
                    }

                    // A failure is only logged; the flag stays set, so a later ResumeDefaultMode
                    // still runs.
                    if (result == 0)
                    {
                        Log.Error("Failed to prevent sleep mode");
                    }
                }
            }
        }

        public void ResumeDefaultMode()
        {
            lock (syncRoot)
            {
                if (preventsSleepMode)
                {
                    preventsSleepMode = false;

                    // Calling with Continues alone clears the system and display requirements set
                    // above.
                    var result = NativeMethods.SetThreadExecutionState(ExecutionState.Continues);

                    if (screenSaverIsActive)
                    {
                        SetScreenSaverActive(true);
                    }

                    if (result == 0)
                    {
                        Log.Error("Failed to resume default mode");
                    }
                }
            }
        }

        /// <summary>
        /// Returns false both when the screen saver is off and when the query fails.
        /// </summary>
        private static bool GetScreenSaverActive()
        {
            var power = false;
            if (!NativeMethods.SystemParametersInfo(
                    ScreenSaverParameters.GetScreenSaverActive,
                    0,
                    ref power,
                    0))
            {
                Log.Error("Failed to get screen saver state.");
            }

            return power;
        }

        private static void SetScreenSaverActive(bool enable)
        {
            // For the set action, the new state travels in the numeric argument, and power is
            // passed only because the signature requires it.
            bool power = false;
            if (!NativeMethods.SystemParametersInfo(
                    ScreenSaverParameters.SetScreenSaverActive,
                    enable ? 1 : 0,
                    ref power,
                    SendWinIniChange))
            {
                Log.Error("Failed to set screen saver state enable: {0}", enable);
            }
        }
    }
}
