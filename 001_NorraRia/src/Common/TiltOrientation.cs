/*
 * Device tilt orientation: ceiling, desk or wall, with zero meaning not applicable.
 */
namespace NorraRia.Common
{
    public enum TiltOrientation
    {
        NotApplicable = 0,
        Ceiling = 1,
        Desk = 2,
        Wall = 3
    }
}
