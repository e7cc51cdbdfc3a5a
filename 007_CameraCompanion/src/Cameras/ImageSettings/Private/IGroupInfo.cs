namespace CameraCompanion.Cameras.ImageSettings.Private
{
    /// <summary>
    /// Group info specific for the privacy mask group. For now we just extract which resolution the
    /// privacy mask is based on.
    /// </summary>
    internal interface IGroupInfo
    {
    }
}
