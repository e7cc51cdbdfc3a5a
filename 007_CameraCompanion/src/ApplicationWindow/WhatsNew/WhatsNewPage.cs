/*
 * Immutable set of features for one dialog page, also recording the latest feature date.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;

namespace CameraCompanion.ApplicationWindow.WhatsNew
{
    internal sealed class WhatsNewPage
    {
        public WhatsNewPage() : this(ImmutableArray<Feature>.Empty)
        {
        }

        public WhatsNewPage(IImmutableList<Feature> features)
        {
            Parameter.RequiresNotNull(features);
            Features = features;
            
            // An empty page keeps NewestFeatureDate at default(DateTime), that is
            // DateTime.MinValue, which the parameterless constructor always produces.
            if (features.Any())
            {
                NewestFeatureDate = features.Select(f => f.Date).Max();
            }
        }

        public DateTime NewestFeatureDate { get; }
        public IImmutableList<Feature> Features { get; }
    }
}
