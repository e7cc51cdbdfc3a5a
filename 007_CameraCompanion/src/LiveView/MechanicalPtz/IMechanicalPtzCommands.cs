using System.Windows.Input;

namespace CameraCompanion.LiveView.MechanicalPtz
{
    /// <summary>
    /// The mechanical PTZ commands of one camera's video; they act only while the support flags
    /// are set.
    /// </summary>
    internal interface IMechanicalPtzCommands
    {
        ICommand CenterOnPointCommand { get; }

        ICommand ZoomCommand { get; }

        ICommand PanTiltCommand { get; }

        bool HasPtzSupport { get; set; }

        bool HasZoomSupport { get; set; }

        uint VideoSourceIndex { get; set; }
    }
}
