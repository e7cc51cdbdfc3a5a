/*
 * Builds the three mechanical PTZ commands for one camera and sends each one through the PTZ
 * service. When a command's support flag is false, its CanExecute reports false, and running it
 * anyway returns a completed task without calling the service. The target PtzDevice is rebuilt on
 * every call from the camera's id, its serial number and the current VideoSourceIndex. Changing
 * that index therefore redirects every later command.
 */
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;
using Telvonex.Vapix.Ptz;
using CameraCompanion.Cameras;

namespace CameraCompanion.LiveView.MechanicalPtz.Private
{
    /// <summary>
    /// One camera's mechanical PTZ commands, sent through the PTZ service to the camera's video
    /// source: centring and pan/tilt act only while HasPtzSupport is set, zooming only while
    /// HasZoomSupport is set.
    /// </summary>
    internal class MechanicalPtzCommands : IMechanicalPtzCommands
    {
        private readonly Camera camera;
        private readonly IPtzService ptzService;

        public MechanicalPtzCommands(Camera camera, IPtzService ptzService)
        {
            this.camera = camera;
            this.ptzService = ptzService;
            // Starts at the camera's own video source index; it stays settable afterwards.
            this.VideoSourceIndex = camera.VideoSourceIndex;
            // The parameter is cast to PtzCenterCoordinates, so any other argument type throws
            // InvalidCastException.
            this.CenterOnPointCommand = new RelayCommandAsync(p => this.HasPtzSupport ? this.ptzService.CenterAsync(this.Device, (PtzCenterCoordinates)p) : Task.CompletedTask, _ => this.HasPtzSupport);
            // Zoom steps arrive as a boxed int, and unboxing fails for any other type.
            this.ZoomCommand = new RelayCommandAsync(p => this.HasZoomSupport ? this.ptzService.ZoomAsync(this.Device, (int)p) : Task.CompletedTask, _ => this.HasZoomSupport);
            // Pan/tilt shares the HasPtzSupport flag with centring, while zoom has its own flag.
            this.PanTiltCommand = new RelayCommandAsync(p => this.HasPtzSupport ? this.ptzService.MoveAsync(this.Device, (PtzDirection)p) : Task.CompletedTask, _ => this.HasPtzSupport);
        }

        public System.Windows.Input.ICommand CenterOnPointCommand { get; }

        public System.Windows.Input.ICommand ZoomCommand { get; }

        public System.Windows.Input.ICommand PanTiltCommand { get; }

        public bool HasPtzSupport { get; set; }

        public bool HasZoomSupport { get; set; }

        public uint VideoSourceIndex { get; set; }

        /// <summary>
        /// A new PtzDevice is built on every access, so it always reflects the current
        /// VideoSourceIndex.
        /// </summary>
        private PtzDevice Device => new PtzDevice(this.camera.Id, this.camera.SerialNumber, this.VideoSourceIndex);
    }
}
