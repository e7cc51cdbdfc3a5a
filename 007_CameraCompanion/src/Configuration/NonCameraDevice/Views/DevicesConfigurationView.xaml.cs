using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CameraCompanion.Configuration.NonCameraDevice.Views
{
    /// <summary>
    /// Interaction logic for <see cref="DevicesConfigurationView"/>.
    /// </summary>
    public partial class DevicesConfigurationView : UserControl
    {
        /// <summary>
        /// Registered once per type for every ListView in the app, with handledEventsToo set to
        /// true so the handler also runs for events already marked handled.
        /// </summary>
        static DevicesConfigurationView()
        {
            // Resetting Handled to false lets wheel scrolling continue to an enclosing scroll
            // container instead of stopping at the list.
            EventManager.RegisterClassHandler(
                typeof(ListView),
                MouseWheelEvent,
                new MouseWheelEventHandler((s, args) => args.Handled = false),
                true);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DevicesConfigurationView"/> class.
        /// </summary>
        public DevicesConfigurationView()
        {
            InitializeComponent();
        }
    }
}
