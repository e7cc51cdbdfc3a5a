/*
 * Screen geometry as doubles: the virtual screen bounds spanning all monitors, the primary screen
 * size and the taskbar size.
 */
namespace Common.System
{
    public interface IScreenParameters
    {
        double VirtualScreenLeft { get; }

        double VirtualScreenTop { get; }

        double VirtualScreenHeight { get; }

        double VirtualScreenWidth { get; }

        double PrimaryScreenWidth { get; }

        double PrimaryScreenHeight { get; }

        double TaskbarHeight { get; }

        double TaskbarWidth { get; }
    }
}
