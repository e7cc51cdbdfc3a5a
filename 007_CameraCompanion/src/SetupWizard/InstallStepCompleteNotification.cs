/*
 * Notification with no data; its type alone signals that an install step finished.
 */
using CameraCompanion.Installation;

namespace CameraCompanion.SetupWizard
{
	internal class InstallStepCompleteNotification : IInstallNotification
	{
		public InstallStepCompleteNotification()
		{
		}
	}
}
