using System.Windows.Input;
using Telvonex.UI.Mvvm;
using CameraCompanion.Recordings.MotionDetection.Private.Configuration.Vmd4;

namespace CameraCompanion.Recordings.MotionDetection.Private.Dialog.Vmd4
{
    /// <summary>
    /// The VMD4 settings of one camera as they were loaded. Nothing here edits them: there is no
    /// overlay for its polygon areas and no point to remove, so the new configuration is the
    /// loaded one and the configuration is never modified.
    /// </summary>
    internal class Vmd4ConfigControlViewModel : ViewModelBase, IVmd4ConfigControlViewModel
    {
        private readonly Vmd4Configuration vmd4Configuration;

        public Vmd4ConfigControlViewModel(Vmd4ConfigControlParameters parameters)
        {
            vmd4Configuration = parameters.Configuration;
        }

        public IViewModelBase OverlayControlViewModel => null;

        public ICommand RemoveSelectedPointCommand => null;

        public bool ConfigurationModified => false;

        public IVmdConfiguration GetNewVmdConfiguration() => vmd4Configuration;

        public Vmd4Configuration GetOriginalVmdConfiguration() => vmd4Configuration;
    }
}
