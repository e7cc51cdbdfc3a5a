namespace CameraCompanion.ApplicationStartup.Services.Private
{
    /// <summary>
    /// Gives the WPF render capability tier.
    /// </summary>
    internal interface IRenderTierHelper
    {
        int? GetRenderCapabilityTier();
    }
}
