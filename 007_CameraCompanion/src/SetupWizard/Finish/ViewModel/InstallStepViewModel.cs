/*
 * Wraps one installation step together with its current status for display. The step is fixed at
 * construction and maps to a resource text. The status can change later and is held through the
 * base class's Get and Set instead of a backing field.
 */
using Telvonex.UI.Mvvm;

namespace CameraCompanion.SetupWizard.Finish.ViewModel
{
    internal sealed class InstallStepViewModel : ViewModelBase
    {
        public InstallStepViewModel(InstallStep installStep, InstallStepStatus status)
        {
            InstallStep = installStep;
            Status = status;
        }

        public InstallStep InstallStep { get; }

        public string InstallStepDescription
        {
            get
            {
                switch (InstallStep)
                {
                    case InstallStep.InstallFirmware:
                        return Properties.Resources.InstallStepViewModel_Install_firmware;
                    case InstallStep.SetUpRemoteCommunication:
                        return Properties.Resources.InstallStepViewModel_Set_up_remote_communication;
                    case InstallStep.ConfigureDevices:
                        return Properties.Resources.InstallStepViewModel_Configure_devices;
                }

                // Any step value other than the three mapped cases falls back to this fixed,
                // unlocalized text.
                return "Unknown";
            }
        }

        public InstallStepStatus Status
        {
            get => Get<InstallStepStatus>(nameof(Status));
            set => Set(value, nameof(Status));
        }
    }
}
