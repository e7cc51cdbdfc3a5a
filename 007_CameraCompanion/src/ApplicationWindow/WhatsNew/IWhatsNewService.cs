namespace CameraCompanion.ApplicationWindow.WhatsNew
{
    /// <summary>
    /// Gives the new features to show and remembers which were shown.
    /// </summary>
    internal interface IWhatsNewService
    {
        WhatsNewPage GetFeaturesToShow(bool showSeen);

        void UpdateShownFeatures(WhatsNewPage whatsNewPage);
    }
}
