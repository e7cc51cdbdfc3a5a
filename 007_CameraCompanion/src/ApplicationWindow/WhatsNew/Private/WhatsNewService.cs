/*
 * Decides which What's New features to show and records which have been seen. Features come from
 * the helper, with preview entries ahead of regular ones in preview runs; seen feature GUIDs are
 * kept in a persisted setting that GetFeaturesToShow reads and UpdateShownFeatures rewrites.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Common.FeatureToggling;
using Common.Settings;
using Parameter = Telvonex.Core.Contracts.Parameter;

namespace CameraCompanion.ApplicationWindow.WhatsNew.Private
{
    internal sealed class WhatsNewService : IWhatsNewService
    {
        private readonly IWhatsNewHelper whatsNewHelper;
        private readonly IFeatureToggleService featureToggleService;
        private readonly IWhatsNewSetting whatsNewSetting;

        public WhatsNewService(IWhatsNewHelper whatsNewHelper, IFeatureToggleService featureToggleService, IWhatsNewSetting whatsNewSetting)
        {
            this.whatsNewHelper = whatsNewHelper;
            this.featureToggleService = featureToggleService;
            this.whatsNewSetting = whatsNewSetting;
        }

        public WhatsNewPage GetFeaturesToShow(bool showSeen)
        {
            if (!GetAllFeatures(out var features))
            {
                return new WhatsNewPage();
            }

            // Without a stored seen list, as before the first OK, the unseen filter is skipped and
            // every feature is returned, newest first; with one, the result may be an empty page.
            if (!showSeen && TryGetNotShownFeatures(features, out var notShownFeatures))
            {
                return new WhatsNewPage(notShownFeatures);
            }

            return new WhatsNewPage(features.OrderByDescending(f => f.Date).ToImmutableArray());
        }

        public void UpdateShownFeatures(WhatsNewPage whatsNewPage)
        {
            Parameter.RequiresNotNull(whatsNewPage);

            var shownFeatureIds = whatsNewSetting.Value?.ShownFeatureGuids;

            if (shownFeatureIds == null)
            {
                shownFeatureIds = new List<string>();
            }

            var currentFeatureIds = whatsNewPage.Features.Select(feature => feature.Id);
            // Stored and page GUIDs are merged without repeats, e.g. stored {a, b} and page {b, c}
            // give {a, b, c}.
            var shownFeaturesList = shownFeatureIds.Concat(currentFeatureIds).Distinct().ToList();

            // An empty page leaves the setting as it was.
            if (!currentFeatureIds.Any())
            {
                Log.Debug("Features shown to user are already up-to-date.");
                return;
            }


            var shownFeatures = new ShownFeatureGuidsSerializable();
            shownFeatures.ShownFeatureGuids.AddRange(shownFeaturesList);

            whatsNewSetting.Value = shownFeatures;
        }

        private bool GetAllFeatures(out IEnumerable<Feature> features)
        {
            // ToArray materialises the preview-first combination once before Any and the later
            // ordering enumerate it.
            features = featureToggleService.IsRunningPreview 
                ? whatsNewHelper.PreviewFeatures.Concat(whatsNewHelper.Features).ToArray() 
                : whatsNewHelper.Features;

            return features.Any();
        }

        private bool TryGetNotShownFeatures(IEnumerable<Feature> features, out ImmutableArray<Feature> notShownFeatures)
        {
            var shownFeatureIds = whatsNewSetting.Value?.ShownFeatureGuids;

            if (shownFeatureIds == null)
            {
                notShownFeatures = default;
                return false;
            }

            // A feature is left out when its Id equals any stored GUID; an empty stored list
            // therefore lets every feature through.
            notShownFeatures = features.Where(feature => shownFeatureIds.All(id => feature.Id != id)).OrderByDescending(feature => feature.Date).ToImmutableArray();

            return true;
        }
    }
}
