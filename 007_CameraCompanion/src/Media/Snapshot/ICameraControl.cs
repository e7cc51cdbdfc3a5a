namespace CameraCompanion.Media.Snapshot
{
    /// <summary>
    /// A control that shows a camera, with its picture-in-picture window.
    /// </summary>
    internal interface ICameraControl
    {
        IPipCameraWindow PipCameraWindow { get; }
    }

    /// <summary>
    /// The picture-in-picture window of a camera control.
    /// </summary>
    internal interface IPipCameraWindow
    {
        object PipWindow { get; }
    }
}
