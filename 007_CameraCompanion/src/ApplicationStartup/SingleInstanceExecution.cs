/*
 * Detects whether another copy of the application already holds a named system mutex, and can
 * bring that copy's window to the front. Constructing the object asks to create and own the mutex,
 * and Successful is true only if this instance created it. TrySetFocusOnOtherRunningInstance finds
 * a process with the same name, a main window and the same executable path, then restores and
 * foregrounds that window. Dispose disposes the mutex handle once and clears Successful.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using Telvonex.Core.Logging;
using CameraCompanion.ApplicationStartup.Private;

namespace CameraCompanion.ApplicationStartup
{
    public class SingleInstanceExecution : IDisposable
    {
        private bool newMutexCreated;
        private const string MutexId = "C8045A9C-B5FE-4EF0-88DC-58A68AF1ABF5";
        private readonly Mutex mutex;
        private bool isDisposed = false;
        private readonly object syncRoot = new object();

        public SingleInstanceExecution()
        {
            // Initial ownership is granted only when this call creates the mutex; the out flag
            // records whether it did.
            mutex = new Mutex(true, MutexId, out newMutexCreated);
        }

        public bool Successful => newMutexCreated;

        public static bool TrySetFocusOnOtherRunningInstance()
        {
            using (Process currentProcess = Process.GetCurrentProcess())
            using (Process otherProcess = Process.GetProcessesByName(currentProcess.ProcessName)
                                                 .FirstOrDefault(p => p.MainWindowHandle != IntPtr.Zero && HasSameLocation(p)))
            {
                if (otherProcess == null)
                {
                    return false;
                }

                // If restoring the window fails, no focus is attempted and false is returned.
                if (!NativeMethods.ShowWindow(otherProcess.MainWindowHandle, NativeMethods.ShowWindowEnum.Restore))
                {
                    return false;
                }

                return NativeMethods.SetForegroundWindow(otherProcess.MainWindowHandle);
            }
        }

        #region Dispose

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            lock (syncRoot)
            {
                // The flag makes a second Dispose do nothing, so the release message is logged
                // only once.
                if (isDisposed)
                {
                    return;
                }

                isDisposed = true;
                if (disposing)
                {
                    mutex.Dispose();
                    newMutexCreated = false;
                    Log.Info("Single instance execution mutex released.");
                }
            }
        }
        #endregion

        private static bool HasSameLocation(Process process)
        {
            try
            {
                // Reading another process's MainModule can throw. When the filter catches that,
                // the error is logged and the process still counts as a match through the final
                // return.
                return process.MainModule?.FileName == Assembly.GetExecutingAssembly().Location;
            }
            catch (Exception exception) when (exception.IsNotFatal())
            {
                Log.Error($"Could not get main module filename. Exception: {exception}");
            }

            return true;
        }
    }
}
