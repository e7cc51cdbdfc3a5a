/*
 * Mounting orientations, with NotApplicable as the default zero value.
 */
namespace CameraCompanion.Cameras.TiltOrientations
{
    public enum TiltOrientation
    {
        NotApplicable,
        Ceiling,
        Desk,
        Wall,
    }
}
