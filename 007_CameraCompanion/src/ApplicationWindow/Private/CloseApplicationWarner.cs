/*
 * Keeps track of whether closing the application must be confirmed, and with which message.
 * Callers switch the warning on or off with SetWarningState. ConfirmClosure then either allows
 * closing at once or shows a continue/cancel warning through the injected warner and returns the
 * user's answer.
 */
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;

using CameraCompanion.Common.Service.Dialog.ContinueWarner;
using CameraCompanion.Properties;

using Common.Telemetering;

using static System.FormattableString;

namespace CameraCompanion.ApplicationWindow.Private
{
    [SingleInstance]
    internal sealed class CloseApplicationWarner : ICloseApplicationWarner
    {
        private readonly IDoYouWantToContinueWarner doYouWantToContinueWarner;

        private bool shouldWarn;

        private string warningMessage;

        public CloseApplicationWarner(IDoYouWantToContinueWarner doYouWantToContinueWarner)
        {
            this.doYouWantToContinueWarner = doYouWantToContinueWarner;
        }

        public void SetWarningState(bool active, string message = null)
        {
            // A message is required when the warning is switched on. When it is switched off, any
            // message is accepted and then cleared.
            Parameter.Requires(active && message != null || !active);
            shouldWarn = active;
            warningMessage = active ? message : null;
        }

        public bool ConfirmClosure()
        {
            if (!shouldWarn)
            {
                return true;
            }

            Log.Info($"Showing close confirmation with text {warningMessage}");

            return doYouWantToContinueWarner.Warn(Resources.CloseApplicationWarner_Title, warningMessage, TelemetryResources.ConfirmClose);
        }
    }
}
