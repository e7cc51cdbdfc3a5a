namespace CameraCompanion.Configuration.Operations.RemoveCameras
{
    /// <summary>
    /// The order in which the steps of removing a camera run: the camera's configuration on its
    /// device and storage first, then the cloud (a step that may abort the rest), then what the
    /// program keeps locally.
    /// </summary>
    public enum OperationOrder
    {
        RemoveActionRules,
        RemoveRecordingGroups,
        RemoveStreamProfiles,
        RemoveStorageVolume,
        RemoveNetworkShare,
        RemoveNvrNetworkShare,
        RemoveNvrStorageDevice,
        UpdateStorageQuota,
        RefreshNvr,
        RemoveNorraRiaCamera,
        RemoveVideoSources,
        RemoveOfflineDeviceUser,
        RemoveCameraSettings,
        RemoveCamera
    }
}
