/*
 * Wraps the joystick COM library. ActivateJoystick creates a new handler, picks a device,
 * subscribes to its error, status, move and button callbacks, and configures its three axes with
 * dead zone and overlap chosen by whether the device name contains "TELVONEX". DeactivateJoystick
 * detaches those callbacks and drops the device and handler. Moves and button presses are raised
 * again as .NET events with this wrapper as sender and the joystick id dropped, while errors and
 * status changes are only logged.
 */
namespace CameraCompanion.LiveView.Joystick.Private.JoystickDevice.Private
{
    using System;
    using System.Linq;
    using System.Runtime.InteropServices;

    using TelvonexJoystickModuleLib;

    using Telvonex.Core.Logging;

    internal class JoystickModuleWrapper : IJoystickModuleWrapper
    {
        private const string TelvonexJoystickName = "TELVONEX";
        /// <summary>
        /// Dead zone and overlap sizes; devices whose name contains "TELVONEX" get the smaller values.
        /// </summary>
        private const int GenericDeadZone = 250;
        private const int GenericOverlap = 50;
        private const int TelvonexDeadZone = 50;
        private const int TelvonexOverlap = 10;
        /// <summary>
        /// Axis indices passed as the first argument of the device's SetConfiguration.
        /// </summary>
        private const int JoystickTelvonexX = 0;
        private const int JoystickTelvonexY = 1;
        private const int JoystickTelvonexZ = 2;
        /// <summary>
        /// Threshold, sensitivity and curve are the same for every axis, and no axis is inverted
        /// here; the Y sign flip happens in Joystick instead.
        /// </summary>
        private const int DefaultThreshold = 1;
        private const int DefaultSensitivity = 1;
        private const float DefaultCurveCoeff = 0.5f;
        private const bool DefaultInvertedYTelvonex = false;
        private const bool DefaultInvertedTelvonex = false;
        /// <summary>
        /// IsActivated is true only when the device status equals this value; with no device it is
        /// false.
        /// </summary>
        private const int JoystickActivatedStatus = 7;

        /// <summary>
        /// Read once at activation and cleared on deactivation, so it describes only the current
        /// device.
        /// </summary>
        private bool hasTelvonexName;

        private TelvonexJoystickModuleLib.TelvonexJoystick currentJoystickDevice;
        private TelvonexJoystickModuleLib.TelvonexJoystickHandler joystickHandler;

        public event EventHandler<JoystickMoveEventArgs> JoystickMove;
        public event EventHandler<JoystickButtonDownEventArgs> JoystickButtonDown;

        /// <summary>
        /// False whenever no device is held, so DeadZone and Overlap then fall back to the generic
        /// values.
        /// </summary>
        public bool IsTelvonexJoystick => this.currentJoystickDevice != null && this.hasTelvonexName;
        public bool IsActivated => this.currentJoystickDevice != null && this.currentJoystickDevice.Status == JoystickActivatedStatus;
        private int DeadZone => this.IsTelvonexJoystick ? TelvonexDeadZone : GenericDeadZone;
        private int Overlap => this.IsTelvonexJoystick ? TelvonexOverlap : GenericOverlap;

        /// <summary>
        /// Picks a device from a new handler, listens to it and configures its three axes; with no
        /// device attached nothing is activated.
        /// </summary>
        public void ActivateJoystick()
        {
            // A new handler is created on every call; with no devices the method returns before
            // touching the current device or flag.
            this.joystickHandler = new TelvonexJoystickModuleLib.TelvonexJoystickHandler();
            var nbrJoysticks = this.joystickHandler.NumberOfJoysticks;
            if (nbrJoysticks == 0)
            {
                return;
            }

            this.currentJoystickDevice = this.GetJoystick(nbrJoysticks);
            // Must be set before SetConfiguration, because DeadZone and Overlap read it: a
            // "TELVONEX" device gets dead zone 50 and overlap 10, any other gets 250 and 50.
            this.hasTelvonexName = HasTelvonexName(this.currentJoystickDevice);
            // Callbacks are attached before configuring, so errors the device reports during
            // configuration are already logged.
            this.currentJoystickDevice.Error += JoystickDeviceError;
            this.currentJoystickDevice.StatusChange += JoystickDeviceStatusChange;
            this.currentJoystickDevice.Move += this.JoystickDeviceMove;
            this.currentJoystickDevice.ButtonDown += this.JoystickDeviceButtonDown;

            // An exception on X leaves Y and Z unconfigured while the callbacks stay attached.
            this.SetConfiguration(JoystickTelvonexX, this.DeadZone, this.Overlap, DefaultInvertedTelvonex);
            this.SetConfiguration(JoystickTelvonexY, this.DeadZone, this.Overlap, DefaultInvertedYTelvonex);
            this.SetConfiguration(JoystickTelvonexZ, this.DeadZone, this.Overlap, DefaultInvertedTelvonex);
        }

        /// <summary>
        /// Stops listening to the current device and lets go of it and its handler.
        /// </summary>
        public void DeactivateJoystick()
        {
            // The null check lets this run with no device, and the references and flag are cleared
            // either way, so repeated calls are harmless.
            if (this.currentJoystickDevice != null)
            {
                this.currentJoystickDevice.Error -= JoystickDeviceError;
                this.currentJoystickDevice.StatusChange -= JoystickDeviceStatusChange;
                this.currentJoystickDevice.Move -= this.JoystickDeviceMove;
                this.currentJoystickDevice.ButtonDown -= this.JoystickDeviceButtonDown;
            }

            this.currentJoystickDevice = null;
            this.joystickHandler = null;
            this.hasTelvonexName = false;
        }

        private static bool HasTelvonexName(TelvonexJoystickModuleLib.TelvonexJoystick joystick)
        {
            // Case-sensitive match, so "telvonex" in lower case does not count.
            return joystick.Name.Contains(TelvonexJoystickName);
        }

        private void SetConfiguration(int telvonex, int deadzone, int overlap, bool invertedTelvonex)
        {
            try
            {
                this.currentJoystickDevice.SetConfiguration(telvonex, deadzone, overlap, DefaultThreshold, DefaultSensitivity, DefaultCurveCoeff, invertedTelvonex);
            }
            catch (COMException e)
            {
                // Wrapped so Joystick can catch it as JoystickException and track it.
                throw new JoystickException("Error configuring joystick.", e);
            }
        }

        private static void JoystickDeviceError(int joystickId, int errorCode, string errorInfo)
        {
            Log.Info("Joystick error, normal when set config. Joystick id: {0}, errorcode: {1}, errorinfo: {2}", joystickId, errorCode, errorInfo);
        }

        private static void JoystickDeviceStatusChange(int joystickId, int oldStatus, int newStatus)
        {
            Log.Info("Joystick status change. Joystick id: {0}, oldstatus: {1}, newstatus: {2}", joystickId, oldStatus, newStatus);
        }

        private void JoystickDeviceMove(int joystickId, int x, int y, int z)
        {
            // With no subscriber the move is dropped.
            this.JoystickMove?.Invoke(this, new JoystickMoveEventArgs(x, y, z));
        }

        private void JoystickDeviceButtonDown(int joystickId, int buttonIndex)
        {
            this.JoystickButtonDown?.Invoke(this, new JoystickButtonDownEventArgs(buttonIndex));
        }

        /// <summary>
        /// Prefers the first device with the "TELVONEX" name and falls back to index 0 otherwise, so at
        /// least one device must exist.
        /// </summary>
        private TelvonexJoystickModuleLib.TelvonexJoystick GetJoystick(int nbrJoysticks)
        {
            // Each index is fetched from the handler; if none matches, index 0 is fetched again.
            for (var i = 0; i < nbrJoysticks; i++)
            {
                var joystick = this.joystickHandler.GetJoystick(i);

                if (HasTelvonexName(joystick))
                {
                    return joystick;
                }
            }

            return this.joystickHandler.GetJoystick(0);
        }
    }
}
