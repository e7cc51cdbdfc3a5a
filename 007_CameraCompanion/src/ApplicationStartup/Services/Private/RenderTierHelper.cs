/*
 * Reads the WPF render tier, shifting the raw value right by 16 to take the tier number from its
 * high word. It returns null and logs an error if the read throws TypeLoadException.
 */
using System;
using System.Windows.Media;
using Telvonex.Core.Logging;

namespace CameraCompanion.ApplicationStartup.Services.Private
{
    internal class RenderTierHelper : IRenderTierHelper
    {
        public int? GetRenderCapabilityTier()
        {
            try
            {
                int tier = RenderCapability.Tier >> 16;
                Log.Debug("RenderCapabilityTier - Tier: {0}", tier);
                return tier;
            }
            catch (TypeLoadException exception)
            {
                Log.Error("Exception caught in RenderCapabilityTier, returning null: {0}", exception);
                return null;
            }
        }
    }
}
