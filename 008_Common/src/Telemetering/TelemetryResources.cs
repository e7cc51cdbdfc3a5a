/*
 * Supplies a fixed set of short English labels as static read-only properties of one static class.
 * Each getter returns the same string literal on every call, keeps no state and needs no setup or
 * call order. Most values are the member name split into words with only the first letter
 * capitalized, but several break that pattern, as noted beside them. Because these are properties
 * rather than const fields, code already compiled against this class reads an edited value at run
 * time instead of keeping a copy fixed when that code was built.
 */
using System;

namespace Common.Telemetering
{
    /// <summary>
    /// Content used in telemetry.
    /// </summary>
    public static class TelemetryResources
    {
        /// <summary>
        /// Its value is a single underscore rather than words taken from the member name. It is the
        /// only value here that holds no letters at all, so it can never equal, or be a prefix of,
        /// any other label in this class.
        /// </summary>
        public static string OnlyTypeName { get { return "_"; } }
        public static string MainWindow { get { return "Main window"; } }
        public static string Devices { get { return "Devices"; } }
        public static string Customize { get { return "Customize"; } }
        public static string SitesView { get { return "Sites view"; } }
        /// <summary>
        /// Enter through Cancel are single-word labels. Ok keeps only its first letter capitalized,
        /// so an ordinal, case-sensitive comparison with the text OK returns false, while a
        /// case-insensitive one treats the two as equal.
        /// </summary>
        public static string Enter { get { return "Enter"; } }
        public static string Ok { get { return "Ok"; } }
        public static string No { get { return "No"; } }
        public static string Close { get { return "Close"; } }
        public static string Next { get { return "Next"; } }
        public static string Back { get { return "Back"; } }
        public static string Cancel { get { return "Cancel"; } }
        public static string GetStarted { get { return "Get started"; } }
        public static string Site { get { return "Site"; } }
        public static string CreateSite { get { return "Create site"; } }
        public static string SelectDevices { get { return "Select devices"; } }
        public static string AndroidMarket { get { return "Android market"; } }
        public static string AppStore { get { return "App store"; } }
        public static string SiteName { get { return "Site name"; } }
        public static string CompanyName { get { return "Company name"; } }
        public static string Recorders { get { return "Recorders"; } }
        public static string UnsupportedDevices { get { return "Unsupported devices"; } }
        /// <summary>
        /// Add devices is also the opening of the Add devices wizard value further down, so a
        /// StartsWith test on this text matches both; only an exact comparison tells the two apart.
        /// Add device manually, just below, differs by the singular device and does not match.
        /// </summary>
        public static string AddDevices { get { return "Add devices"; } }
        public static string Filter { get { return "Filter"; } }
        public static string Search { get { return "Search"; } }
        public static string AddDeviceManually { get { return "Add device manually"; } }
        public static string OfflineMode { get { return "Offline mode"; } }
        public static string SecureDevices { get { return "Secure devices"; } }
        public static string AutoAssign { get { return "Auto assign"; } }
        public static string Storage { get { return "Storage"; } }
        public static string LiveView { get { return "Live view"; } }
        public static string Always { get { return "Always"; } }
        public static string Recordings { get { return "Recordings"; } }
        public static string Configuration { get { return "Configuration"; } }
        public static string TakeSnapshot { get { return "Take snapshot"; } }
        /// <summary>
        /// Split view is also contained in Exit split view and Auto start in split view further
        /// down, but with a lower-case s there. A case-sensitive Contains test on this text
        /// therefore finds neither of them, while a case-insensitive one finds both.
        /// </summary>
        public static string SplitView { get { return "Split view"; } }
        public static string UnlockDoor { get { return "Unlock door"; } }
        public static string Mute { get { return "Mute"; } }
        public static string Volume { get { return "Volume"; } }
        public static string Camera { get { return "Camera"; } }
        public static string ShowVideoInThumbnail { get { return "Show video in thumbnail"; } }
        public static string UseMechanicalPtz { get { return "Use mechanical ptz"; } }
        public static string UsePtzPreset { get { return "Use ptz preset"; } }
        public static string PtzPreset { get { return "Ptz preset"; } }
        public static string ToggleLedLamp { get { return "Toggle led lamp"; } }
        public static string IgnoreIncomingCall { get { return "Ignore incoming call"; } }
        /// <summary>
        /// Custom actions and the Custom action value just below differ only by the trailing s, so
        /// a StartsWith test on the singular accepts both, while one on the plural accepts only
        /// itself.
        /// </summary>
        public static string CustomActions { get { return "Custom actions"; } }
        public static string CustomAction { get { return "Custom action"; } }
        public static string UseHighQuality { get { return "Use high quality"; } }
        public static string CameraView { get { return "Camera view"; } }
        public static string ChangeImage { get { return "Change image"; } }
        public static string PreviousDay { get { return "Previous day"; } }
        public static string NextDay { get { return "Next day"; } }
        /// <summary>
        /// Previous is a bare word, while its counterpart Next sits near the top of the class.
        /// Previous day, Next day, Previous recording and Next recording are separate values that
        /// start with these words.
        /// </summary>
        public static string Previous { get { return "Previous"; } }
        public static string TimeFrame { get { return "Time frame"; } }
        public static string CalendarItem { get { return "Calendar item"; } }
        public static string Calendar { get { return "Calendar"; } }
        public static string ReleaseNotes { get { return "Release notes"; } }
        public static string ReadMore { get { return "Read more"; } }
        public static string WhatsNewDialog { get { return "Whats new dialog"; } }
        public static string SelectCamera { get { return "Select camera"; } }
        public static string ViewMode { get { return "View mode"; } }
        public static string SingleCamera { get { return "Single camera"; } }
        /// <summary>
        /// The split sizes spell their grid dimensions in words, from two by two up to five by
        /// five, so these four values hold no digits. Single camera, just above, is the
        /// neighbouring value in the same run of members.
        /// </summary>
        public static string TwoByTwoSplit { get { return "Two by two split"; } }
        public static string ThreeByThreeSplit { get { return "Three by three split"; } }
        public static string FourByFourSplit { get { return "Four by four split"; } }
        public static string FiveByFiveSplit { get { return "Five by five split"; } }
        public static string ShowAsSequence { get { return "Show as sequence"; } }
        public static string StretchMode { get { return "Stretch mode"; } }
        public static string StreamQuality { get { return "Stream quality"; } }
        public static string ToggleCameraOverlay { get { return "Toggle camera overlay"; } }
        public static string Views { get { return "Views"; } }
        public static string View { get { return "View"; } }
        public static string ExitSplitView { get { return "Exit split view"; } }
        public static string UserMenu { get { return "User menu"; } }
        public static string SignOut { get { return "Sign out"; } }
        public static string SwitchToSite { get { return "Switch to site"; } }
        /// <summary>
        /// Log out and the Sign out value above differ in their first word, so the two members
        /// never compare equal and neither is a prefix of the other.
        /// </summary>
        public static string LogOut { get { return "Log out"; } }
        public static string Help { get { return "Help"; } }
        public static string Feedback { get { return "Feedback"; } }
        public static string SaveSystemReport { get { return "Save system report"; } }
        /// <summary>
        /// Show telemetry setting uses the singular setting, while Telemetry settings dialog below
        /// uses the plural. A case-insensitive search for telemetry settings finds only the dialog
        /// value, while one for telemetry setting finds both.
        /// </summary>
        public static string ShowTelemetrySetting { get { return "Show telemetry setting"; } }
        public static string SelectTheme { get { return "Select theme"; } }
        /// <summary>
        /// Whats new is also the start of Whats new dialog above, so the dialog value and this
        /// member are told apart only by the trailing word.
        /// </summary>
        public static string WhatsNew { get { return "Whats new"; } }
        public static string About { get { return "About"; } }
        public static string ShareData { get { return "Share data"; } }
        public static string TelemetrySettingsDialog { get { return "Telemetry settings dialog"; } }
        public static string FullscreenView { get { return "Fullscreen view"; } }
        public static string JumpBack { get { return "Jump back"; } }
        /// <summary>
        /// Play/pause holds a slash, as do the Recorders/speakers and I/O Event values below, so
        /// anything that splits these strings on slashes or places them in file paths would treat
        /// each of them as two parts.
        /// </summary>
        public static string PlayPause { get { return "Play/pause"; } }
        /// <summary>
        /// Seven members number the speed step with spelled-out words from one to seven, so these
        /// values contain no digits. The plain Playback speed value further down has no number and
        /// is a separate text.
        /// </summary>
        public static string PlaybackSpeedOne { get { return "Playback speed one"; } }
        public static string PlaybackSpeedTwo { get { return "Playback speed two"; } }
        public static string PlaybackSpeedThree { get { return "Playback speed three"; } }
        public static string PlaybackSpeedFour { get { return "Playback speed four"; } }
        public static string PlaybackSpeedFive { get { return "Playback speed five"; } }
        public static string PlaybackSpeedSix { get { return "Playback speed six"; } }
        public static string PlaybackSpeedSeven { get { return "Playback speed seven"; } }
        public static string Playback { get { return "Playback"; } }
        public static string InvestigationMode { get { return "Investigation mode"; } }
        public static string SaveRecording { get { return "Save recording"; } }
        public static string CancelSaveRecording { get { return "Cancel save recording"; } }
        public static string Category { get { return "Category"; } }
        public static string Cameras { get { return "Cameras"; } }
        public static string RecordersSpeakers { get { return "Recorders/speakers"; } }
        public static string CustomizeControl { get { return "Customize control"; } }
        public static string SiteControl { get { return "Site control"; } }
        public static string UserView { get { return "User view"; } }
        public static string Events { get { return "Events"; } }
        public static string TimelineCamera { get { return "Timeline camera"; } }
        public static string EventsSubMenu { get { return "Events sub menu"; } }
        public static string VideoMotionDetection { get { return "Video motion detection"; } }
        public static string FenceGuard { get { return "Fence guard"; } }
        public static string LoiteringGuard { get { return "Loitering guard"; } }
        public static string MotionGuard { get { return "Motion guard"; } }
        public static string ObjectAnalytics { get { return "Object analytics"; } }
        /// <summary>
        /// Keeps a capital letter after the first word and abbreviates with a slash, unlike most
        /// values here, so a case-sensitive comparison with the lower-case text i/o event fails.
        /// </summary>
        public static string IOEvent { get { return "I/O Event"; } }
        public static string DeviceProperties { get { return "Device properties"; } }
        public static string ConfigureDevice { get { return "Configure device"; } }
        public static string VideoQualitySettings { get { return "Video quality settings"; } }
        public static string ImageSettings { get { return "Image settings"; } }
        public static string MotionRecording { get { return "Motion recording"; } }
        public static string ContinuousRecording { get { return "Continuous recording"; } }
        public static string NetworkSettings { get { return "Network settings"; } }
        public static string PeopleCounter { get { return "People counter"; } }
        public static string TimeSettings { get { return "Time settings"; } }
        public static string DoorStationSettings { get { return "Door station settings"; } }
        /// <summary>
        /// Format sd card writes sd in lower case, while Sd card encryption further down starts
        /// with Sd, so a case-sensitive search for sd card finds only this one.
        /// </summary>
        public static string FormatSdCard { get { return "Format sd card"; } }
        public static string Restart { get { return "Restart"; } }
        public static string Remove { get { return "Remove"; } }
        public static string UpgradeFirmware { get { return "Upgrade firmware"; } }
        public static string ContextMenu { get { return "Context menu"; } }
        /// <summary>
        /// The value lower-cases the acronym written PoE in the member name and keeps Restart as
        /// its first word, so a StartsWith test for the Restart value above also accepts this one.
        /// </summary>
        public static string RestartPoE { get { return "Restart poe"; } }
        public static string Device { get { return "Device"; } }
        public static string ConfirmationDialog { get { return "Confirmation dialog"; } }
        public static string DoNotShowAgain { get { return "Do not show again"; } }
        public static string TimeSettingsDialog { get { return "Time settings dialog"; } }
        public static string Minimize { get { return "Minimize"; } }
        /// <summary>
        /// Notifications configuration, Notifications schedule just below and Notifications events
        /// a little further share the Notifications prefix, so a StartsWith test on that word
        /// matches all three and only an exact comparison singles one out.
        /// </summary>
        public static string NotificationsConfiguration { get { return "Notifications configuration"; } }
        public static string NotificationsSchedule { get { return "Notifications schedule"; } }
        public static string ClearSchedule { get { return "Clear schedule"; } }
        public static string Schedule { get { return "Schedule"; } }
        public static string CreateNewSchedule { get { return "Create new schedule"; } }
        public static string AddTimeSlot { get { return "Add time slot"; } }
        public static string NotificationsEvents { get { return "Notifications events"; } }
        public static string EventsForAll { get { return "Events for all"; } }
        public static string Weekdays { get { return "Weekdays"; } }
        public static string Day { get { return "Day"; } }
        public static string Upper { get { return "Upper"; } }
        public static string Lower { get { return "Lower"; } }
        public static string EnableEvents { get { return "Enable events"; } }
        public static string Maximize { get { return "Maximize"; } }
        public static string TelvonexInternetTimeServer { get { return "Telvonex internet time server"; } }
        public static string Users { get { return "Users"; } }
        public static string Add { get { return "Add"; } }
        public static string AddCollaborator { get { return "Add collaborator"; } }
        public static string Email { get { return "Email"; } }
        public static string AccessLevel { get { return "Access level"; } }
        public static string EditUserAccess { get { return "Edit user access"; } }
        public static string RemoveUser { get { return "Remove user"; } }
        public static string UserAccess { get { return "User access"; } }
        public static string Save { get { return "Save"; } }
        public static string AutoStartInSplitView { get { return "Auto start in split view"; } }
        public static string SequenceSpeed { get { return "Sequence speed"; } }
        /// <summary>
        /// Decrease and increase both begin with the Sequence speed text of the member above, so a
        /// StartsWith test on Sequence speed matches all three members.
        /// </summary>
        public static string SequenceSpeedDecrease { get { return "Sequence speed decrease"; } }
        public static string SequenceSpeedIncrease { get { return "Sequence speed increase"; } }
        public static string HardwareRendering { get { return "Hardware rendering"; } }
        public static string Snapshots { get { return "Snapshots"; } }
        public static string OpenFolderOnSnapshot { get { return "Open folder on snapshot"; } }
        public static string OpenFolderOnSave { get { return "Open folder on save"; } }
        public static string AsfFormat { get { return "Asf format"; } }
        /// <summary>
        /// The member name spells the digit as four, while the value writes Mp4 with a digit, so a
        /// text search for Mp4 finds the value but not the name, and a search for Mpfour does the
        /// reverse.
        /// </summary>
        public static string MpfourFormat { get { return "Mp4 format"; } }
        public static string Connect { get { return "Connect"; } }
        public static string ShowDigitalSignature { get { return "Show digital signature"; } }
        public static string BrowseCustomRingtone { get { return "Browse custom ringtone"; } }
        public static string BrowseSaveRecordings { get { return "Browse save recordings"; } }
        public static string BrowseSaveSnapshots { get { return "Browse save snapshots"; } }
        public static string HardwareDecoding { get { return "Hardware decoding"; } }
        public static string OtherNtpServer { get { return "Other ntp server"; } }
        public static string SetTimeNow { get { return "Set time now"; } }
        public static string DeviceName { get { return "Device name"; } }
        public static string DeviceAddress { get { return "Device address"; } }
        public static string WizardDialog { get { return "Wizard dialog"; } }
        public static string NotSupported { get { return "Not supported"; } }
        public static string DeviceWebpage { get { return "Device webpage"; } }
        public static string MuteMicrophone { get { return "Mute microphone"; } }
        public static string AudioDevice { get { return "Audio device"; } }
        public static string PlaybackSpeed { get { return "Playback speed"; } }
        public static string DefaultRingtone { get { return "Default ringtone"; } }
        public static string CustomRingtone { get { return "Custom ringtone"; } }
        public static string TimelineImage { get { return "Timeline image"; } }
        public static string RecordingTime { get { return "Recording time"; } }
        public static string TimelineCollapse { get { return "Timeline collapse"; } }
        /// <summary>
        /// Timeline begins Timeline camera, Timeline image and Timeline collapse, so it needs an
        /// exact comparison to be told apart from those longer values.
        /// </summary>
        public static string Timeline { get { return "Timeline"; } }
        public static string ZoomIn { get { return "Zoom in"; } }
        public static string ZoomOut { get { return "Zoom out"; } }
        public static string GoToTime { get { return "Go to time"; } }
        public static string Refresh { get { return "Refresh"; } }
        public static string SelectAll { get { return "Select all"; } }
        public static string EventList { get { return "Event list"; } }
        /// <summary>
        /// Event is the start of Events, Event list, Events sub menu, Events fly out and Events for
        /// all, so only an exact comparison separates this member from the rest of the event
        /// values.
        /// </summary>
        public static string Event { get { return "Event"; } }
        public static string GoToLiveView { get { return "Go to live view"; } }
        public static string MarkAsSeen { get { return "Mark as seen"; } }
        public static string MarkAsUnseen { get { return "Mark as unseen"; } }
        public static string EventsFlyOut { get { return "Events fly out"; } }
        public static string MarkAllAsSeen { get { return "Mark all as seen"; } }
        public static string UpgradeFirmwareDialog { get { return "Upgrade firmware dialog"; } }
        public static string Audio { get { return "Audio"; } }
        public static string LicenseAgreement { get { return "License agreement"; } }
        public static string OpenTelvonexPage { get { return "Open telvonex page"; } }
        public static string RecordingsView { get { return "Recordings view"; } }
        public static string ConfigurationView { get { return "Configuration view"; } }
        public static string FeedbackSent { get { return "Feedback sent"; } }
        public static string NoDeviceSelected { get { return "No device selected"; } }
        public static string GenericBox { get { return "Generic box"; } }
        public static string GenericError { get { return "Generic error"; } }
        public static string LanguageChange { get { return "Language change"; } }
        public static string OngoingMaintenance { get { return "Ongoing maintenance"; } }
        public static string RemoveCamera { get { return "Remove camera"; } }
        public static string FirmwareUpgradeFailed { get { return "Firmware upgrade failed"; } }
        /// <summary>
        /// Firmware upgrade, and Firmware upgrade failed just above, put the words in the opposite
        /// order to Upgrade firmware and Upgrade firmware dialog elsewhere. These are four separate
        /// strings, and none of them equals another.
        /// </summary>
        public static string FirmwareUpgrade { get { return "Firmware upgrade"; } }
        public static string DeviceInaccessible { get { return "Device inaccessible"; } }
        public static string SelectedStorage { get { return "Selected storage"; } }
        public static string OutOfStorageSlots { get { return "Out of storage slots"; } }
        public static string ConnectedStorageInMaintenance { get { return "Connected storage in maintenance"; } }
        public static string SnapshotFailed { get { return "Snapshot failed"; } }
        public static string MaximumNumberOfPoints { get { return "Maximum number of points"; } }
        public static string MinimumNumberOfPoints { get { return "Minimum number of points"; } }
        public static string SelectScheduleWarning { get { return "Select schedule warning"; } }
        public static string NoDaySelected { get { return "No day selected"; } }
        public static string NameAlreadyExist { get { return "Name already exist"; } }
        public static string DeleteSchedule { get { return "Delete schedule"; } }
        public static string DeleteNotAllowed { get { return "Delete not allowed"; } }
        public static string ContinueWithCameraError { get { return "Continue with camera error"; } }
        public static string UserNotLoggedIn { get { return "User not logged in"; } }
        public static string NoCameraSelected { get { return "No camera selected"; } }
        public static string AboutDialog { get { return "About dialog"; } }
        public static string ShowHelp { get { return "Show help"; } }
        public static string GenerateSystemReport { get { return "Generate system report"; } }
        public static string EditName { get { return "Edit name"; } }
        public static string ValidateCredentials { get { return "Validate credentials"; } }
        public static string CreatePreset { get { return "Create preset"; } }
        public static string Confirm { get { return "Confirm"; } }
        /// <summary>
        /// Four values pair First or Second with a side. Step left and Step right further down
        /// reuse the same side words, so a test on the ending left or right matches six values.
        /// </summary>
        public static string FirstLeft { get { return "First left"; } }
        public static string FirstRight { get { return "First right"; } }
        public static string SecondLeft { get { return "Second left"; } }
        public static string SecondRight { get { return "Second right"; } }
        public static string RemoveSelectedPoint { get { return "Remove selected point"; } }
        public static string StepLeft { get { return "Step left"; } }
        public static string StepRight { get { return "Step right"; } }
        public static string PreviousRecording { get { return "Previous recording"; } }
        public static string NextRecording { get { return "Next recording"; } }
        public static string ChangeName { get { return "Change name"; } }
        public static string SwitchSite { get { return "Switch site"; } }
        /// <summary>
        /// On close and Confirm close just below end with the same word that makes up the Close
        /// value near the top, but with a lower-case c, so they differ from it in both length and
        /// case.
        /// </summary>
        public static string OnClose { get { return "On close"; } }
        public static string ConfirmClose { get { return "Confirm close"; } }
        public static string ConfirmFormat { get { return "Confirm format"; } }
        public static string SdCardEncryption { get { return "Sd card encryption"; } }
        public static string ConfirmDeleteAll { get { return "Confirm delete all"; } }
        public static string SetupConfirmAnswer { get { return "Setup confirm answer"; } }
        public static string CloudStorage { get { return "Cloud storage"; } }
        /// <summary>
        /// Wizard is the bare word, and Wizard dialog starts with it. Initial setup wizard, Create
        /// site wizard, Add devices wizard, Rename in wizard and the last member all end with a
        /// lower-case form, so a case-sensitive search for Wizard misses most of them.
        /// </summary>
        public static string Wizard { get { return "Wizard"; } }
        public static string Finish { get { return "Finish"; } }
        public static string InitialSetupWizard { get { return "Initial setup wizard"; } }
        public static string CreateSiteWizard { get { return "Create site wizard"; } }
        public static string AddDevicesWizard { get { return "Add devices wizard"; } }
        public static string UnlockDevices { get { return "Unlock devices"; } }
        public static string RenameInWizard { get { return "Rename in wizard"; } }
        /// <summary>
        /// These three members end in Link, but their values drop that word and read only as
        /// Storage error, Configuration error and Communication error, so the member names cannot
        /// be rebuilt from the texts.
        /// </summary>
        public static string StorageErrorLink { get { return "Storage error"; } }
        public static string ConfigurationErrorLink { get { return "Configuration error"; } }
        public static string CommunicationErrorLink { get { return "Communication error"; } }
        public static string MotionSettings { get { return "Motion settings"; } }
        /// <summary>
        /// The last member keeps the capitals of WebRTC inside its value, so, unlike the other
        /// values ending in wizard, it is not lower-case apart from its first letter.
        /// </summary>
        public static string InstallWebRTCWizard { get { return "Install WebRTC wizard"; } }
    }
}
