namespace Common.Help
{
    /// <summary>
    ///     This enum is used to associate pages and dialogs in our application with help pages in Connect
    /// </summary>
    public enum HelpId
    {
        //General
        Default,
        /// <summary>
        /// Each value is matched to a help page, so the names must stay stable.
        /// </summary>
        Troubleshooting,

        //Client
        LiveViewWorkspace,
        PlaybackWorkspace,
        ConfigurationWorkspace,

        //Server
        GetStartedPage,
        AddCamerasPage,
        FinishPage,
        LogIn,
        CreateSitePage,
        StorageSetupPage,
        ReadyToInstallPage,

        //Camera Management Module
        InitializeControl,
        CameraSettings,
        Customize,

        //Motion Profile Module (dialogs are here as well)
        ContinuousProfileDialog,
        MotionProfileDialog,
        AddScheduleDialog,
        EditGeneralInformationDialog,
        EditStorageDialog,

        //View Mode Module (dialogs are here too)
        Site,
        TakeSnapshotDialog,
        StorageEstimate,

        //General
        DigitalSignatureDialog,
        TimeSettingsDialog,
        UserAccountSignInDialog,

        /// <summary>
        /// Values below are not grouped by module.
        /// </summary>
        TiltOrientationPage,

        TroubleshootingStorage,
        VideoQualitySettings,

        RemoveCameraDialog,
        ImageSettings,
        FirmwareDialog,
        DoorStationWindow,
        DoorStationSettingsDialog,
        AddNorraRiaUser,
        AcrWorkspace,
        Notifications,
        /// <summary>
        /// Add new pages at the end.
        /// </summary>
        NetworkSettingsDialog,
        None,
        ParentPaths,
        SendTelemetrySetting,
        DevicesMenu,

        ActiveSensorPage,
        AddCollaboratorDialog,
        CloudStorage,
        ConnectSignIn,
        ConnectingToSites,
        DeviceNotAvailable,
        EnterOfflineSiteView,
        ExpressSetup_Installation,
        FeedbackDialog,
        FirmwareUpgradeInformation,
        GeneralSettings,
        HelpId_WizardPage_Passphrase,
        ImiPlusStreamingModes,
        MultiSelectionExJpeg,
        NoContact,
        SelectMotionStreamQuality,
        SelectRecordingStreamQuality,
        Users,
        Wizard,
        WizardPage_SecureDevices,
        TimelineGoToTime,

        /// <summary>
        /// The names the pages' view models use for pages listed above under another name: the same value, so the same help section.
        /// </summary>
        AddCameras = AddCamerasPage,
        TiltOrientation = TiltOrientationPage,
        Storage = StorageSetupPage,
        StorageDialog = EditStorageDialog,
        StorageTroubleshootingDialog = TroubleshootingStorage,
        DoorStation = DoorStationWindow,
        DoorStationSettings = DoorStationSettingsDialog,
        VideoSettings = VideoQualitySettings,
        TelvonexCameraCompanionNetworkSettingsDialog = NetworkSettingsDialog,
        FirmwareUpgrade = FirmwareDialog,
        LiveView = LiveViewWorkspace,
        RecordingsView = PlaybackWorkspace,
        ImageSettingsWindow = ImageSettings,
        DigitalSignature = DigitalSignatureDialog,
        Configuration_Cameras_RemoveCameras = RemoveCameraDialog,
        SiteControl = Site,
        TabCustomize = Customize,
        WizardReadyToInstall = ReadyToInstallPage,
        SetupWizardCreateSite = CreateSitePage,
        AddOrEditScheduleDialog = AddScheduleDialog,
        ConfigurationNotifications = Notifications,
        ProfileMotion = MotionProfileDialog
    }
}
