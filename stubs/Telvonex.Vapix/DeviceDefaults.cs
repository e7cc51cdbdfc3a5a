// Stand-in for what a network camera reports of itself out of the box, before anyone sets anything.
namespace Telvonex.Vapix
{
    internal static class DeviceDefaults
    {
        /// <summary>
        /// A device starts as a camera reports itself: a network camera of the ARM 64-bit architecture
        /// (which the applications built for it must match) without the lite motion detection.
        /// </summary>
        public static void Apply(DeviceRecord device)
        {
            device.Parameters[Parameters.Brand.ProdType] = "Network Camera";
            device.Parameters[Parameters.Properties.System.Architecture] = "aarch64";
            device.Parameters[Parameters.Properties.Motion.VMDLite] = "no";
        }
    }
}
