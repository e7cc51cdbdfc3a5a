/*
 * Forwards WPF SystemParameters screen measurements through IScreenParameters, reading them again
 * on every property access, so the values follow display changes and nothing is cached.
 */
using System.Windows;

namespace Common.System
{
    class ScreenParameters : IScreenParameters
    {
        public double VirtualScreenTop => SystemParameters.VirtualScreenTop;
        public double VirtualScreenLeft => SystemParameters.VirtualScreenLeft;
        public double VirtualScreenWidth => SystemParameters.VirtualScreenWidth;
        public double VirtualScreenHeight => SystemParameters.VirtualScreenHeight;
        public double PrimaryScreenWidth => SystemParameters.PrimaryScreenWidth;
        public double PrimaryScreenHeight => SystemParameters.PrimaryScreenHeight;
        /// <summary>
        /// Derived as primary screen minus work area: a 1080-high screen with a 1040-high work area
        /// gives 40, while the width difference is then 0.
        /// </summary>
        public double TaskbarHeight => SystemParameters.PrimaryScreenHeight - SystemParameters.WorkArea.Height;
        public double TaskbarWidth => SystemParameters.PrimaryScreenWidth - SystemParameters.WorkArea.Width;
    }
}
