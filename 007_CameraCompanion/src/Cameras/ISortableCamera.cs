namespace CameraCompanion.Cameras
{
    /// <summary>
    /// An item shown in the stored camera order.
    /// </summary>
    public interface ISortableCamera
    {
        CameraId CameraId { get; }
    }
}
