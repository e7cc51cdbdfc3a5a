/*
 * Reports whether WPF hardware rendering and the shader-based dewarp path are available, computing
 * each answer on first read and caching it. Hardware rendering needs render tier 2 or higher;
 * dewarp also needs pixel shader 3.0. A render tier change replaces both caches, so the next read
 * computes fresh values.
 */
using System;
using System.Windows.Media;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.Media.Video;

namespace CameraCompanion.ApplicationStartup.Services.Private
{
    [SingleInstance]
    internal class RenderCapabilityService : IRenderCapabilityService
    {
        private const int ShaderMajorVersionSupportRequirement = 3;
        private const int ShaderMinorVersionSupportRequirement = 0;
        private const int RenderTierSupportRequirement = 2;
        private readonly IRenderTierHelper renderTierHelper;
        private Lazy<bool> isWPFDewarpSupported;
        private Lazy<bool> isHardwareRenderingSupported;

        public RenderCapabilityService(IRenderTierHelper renderTierHelper)
        {
            this.renderTierHelper = renderTierHelper;
            // A Lazy<bool> with the default thread-safe mode runs each check at most once per
            // cache, even with concurrent readers.
            this.isHardwareRenderingSupported = new Lazy<bool>(this.IsRenderTierRequirementMet);
            this.isWPFDewarpSupported = new Lazy<bool>(this.WPFDewarpSupported);
            RenderCapability.TierChanged += RenderCapabilityTierChanged;
        }


        public bool IsHardwareRenderingSupported
        {
            get { return this.isHardwareRenderingSupported.Value; }
        }

        public bool IsWPFDewarpSupported
        {
            get { return this.isWPFDewarpSupported.Value; }
        }

        private bool IsRenderTierRequirementMet()
        {
            var renderCapabilityTier = this.renderTierHelper.GetRenderCapabilityTier();
            // Compares a nullable int, so a null tier from a failed read makes the result false.
            // Tier 1 also gives false, and tier 2 gives true.
            var isRequirementMet = renderCapabilityTier >= RenderTierSupportRequirement;
            Log.Info("Render tier requirement met: {0}, rendering tier = {1}", isRequirementMet, renderCapabilityTier);
            return isRequirementMet;
        }

        private bool WPFDewarpSupported()
        {
            bool isShaderSupported = RenderCapability.IsPixelShaderVersionSupported(ShaderMajorVersionSupportRequirement, ShaderMinorVersionSupportRequirement);
            Log.Info("Pixel shader {0}.{1} supported = {2}", ShaderMajorVersionSupportRequirement, ShaderMinorVersionSupportRequirement, isShaderSupported);
            // Reading IsHardwareRenderingSupported here forces the tier check as well, so the
            // first dewarp read logs both checks.
            return this.IsHardwareRenderingSupported && isShaderSupported;
        }

        private void RenderCapabilityTierChanged(object sender, EventArgs e)
        {
            Log.Info("Render capability tier changed");
            // New Lazy objects discard the cached answers; nothing is recomputed until a property
            // is read again.
            this.isHardwareRenderingSupported = new Lazy<bool>(this.IsRenderTierRequirementMet);
            this.isWPFDewarpSupported = new Lazy<bool>(this.WPFDewarpSupported);
        }
    }
}
