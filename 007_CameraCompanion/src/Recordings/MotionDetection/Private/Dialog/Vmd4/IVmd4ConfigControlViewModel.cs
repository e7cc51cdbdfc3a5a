/*
 * VMD4 configuration control that also reports whether the user changed anything and returns the
 * original configuration.
 */
using CameraCompanion.Recordings.MotionDetection.Private.Configuration.Vmd4;

namespace CameraCompanion.Recordings.MotionDetection.Private.Dialog.Vmd4
{
    internal interface IVmd4ConfigControlViewModel : IVmdConfigControlViewModel
    {
        bool ConfigurationModified { get; }

        Vmd4Configuration GetOriginalVmdConfiguration();
    }
}
