/*
 * Maps each help id to the section string of the help content it should open, and ids without a
 * dedicated topic fall back to the shared default section. Several ids share one section, such as
 * the continuous and motion profile dialogs or the two troubleshooting ids. The table is built
 * once, when the class is first used, and holds one entry per listed id.
 */
using System.Collections.Generic;

// ReSharper disable CommentTypo
namespace Common.Help.Private
{
  internal static class HelpIdSections
  {
    /// <summary>
    /// Section used for general screens; many entries in the table below point here rather than at
    /// a specific topic.
    /// </summary>
    internal const string DefaultHelpSectionId = "introduction";

    /// <summary>
    /// Each key may appear only once: a duplicate in this initializer makes Add throw while the
    /// class initializes, which surfaces as a TypeInitializationException on first use. An id left
    /// out of the table has no entry, so an indexer lookup throws KeyNotFoundException, while
    /// TryGetValue returns false.
    /// </summary>
    internal static readonly IDictionary<HelpId, string> SectionByHelpId = new Dictionary<HelpId, string>
    {
      { HelpId.Default, DefaultHelpSectionId },
      { HelpId.AcrWorkspace, DefaultHelpSectionId },
      { HelpId.AddCamerasPage, "add-cameras-to-your-site" },
      { HelpId.AddNorraRiaUser, "add-a-user" },
      { HelpId.AddScheduleDialog, DefaultHelpSectionId },
      { HelpId.InitializeControl, DefaultHelpSectionId },
      { HelpId.CameraSettings, "daily-use" },
      { HelpId.Customize, DefaultHelpSectionId },
      { HelpId.ConfigurationWorkspace, "daily-use" },
      { HelpId.ContinuousProfileDialog, "configure-video-motion-detection" },
      { HelpId.CreateSitePage, "create-a-site" },
      { HelpId.DigitalSignatureDialog, "validate-a-saved-recording" },
      { HelpId.DoorStationWindow, "connect-to-a-door-station" },
      { HelpId.DoorStationSettingsDialog, "connect-to-a-door-station" },
      { HelpId.EditGeneralInformationDialog, DefaultHelpSectionId },
      { HelpId.EditStorageDialog, DefaultHelpSectionId },
      { HelpId.FinishPage, DefaultHelpSectionId },
      { HelpId.FirmwareDialog, "upgrade-firmware" },
      { HelpId.GetStartedPage, "get-started-with-telvonex-companion" },
      { HelpId.ImageSettings, "adjust-the-image-settings" },
      { HelpId.LiveViewWorkspace, "view-live-video" },
      { HelpId.LogIn, DefaultHelpSectionId },
      { HelpId.MotionProfileDialog, "configure-video-motion-detection" },
      { HelpId.NetworkSettingsDialog, DefaultHelpSectionId },
      { HelpId.Notifications, "set-up-notifications" },
      { HelpId.ReadyToInstallPage, DefaultHelpSectionId },
      { HelpId.PlaybackWorkspace, "play-a-recording" },
      { HelpId.RemoveCameraDialog, "remove-a-camera-from-your-site" },
      { HelpId.TiltOrientationPage, "monitor-a-narrow-space" },
      { HelpId.StorageSetupPage, DefaultHelpSectionId },
      { HelpId.Site, DefaultHelpSectionId },
      { HelpId.StorageEstimate, DefaultHelpSectionId },
      { HelpId.TakeSnapshotDialog, "take-a-snapshot" },
      { HelpId.TimeSettingsDialog, DefaultHelpSectionId },
      { HelpId.Troubleshooting, "troubleshooting" },
      { HelpId.TroubleshootingStorage, "troubleshooting" },
      { HelpId.UserAccountSignInDialog, DefaultHelpSectionId },
      { HelpId.VideoQualitySettings, "configure-the-video-quality" }
    };
  }
}
