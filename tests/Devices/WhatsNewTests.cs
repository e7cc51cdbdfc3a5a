/*
 * Checks that once a page of features is marked as shown, the what's-new service leaves those
 * features out of later pages unless all features are asked for. The setting is backed by an
 * in-memory settings service keyed by the setting's type, and the feature toggles report feedback
 * on and no preview.
 */
namespace Tests.Devices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CameraCompanion.ApplicationWindow.WhatsNew.Private;
    using CameraCompanion.Settings;
    using global::Common.FeatureToggling;
    using global::Common.Settings;
    using Xunit;

    /// <summary>
    /// The menu's what's-new page over the program's own feature resources and its setting of the
    /// features already shown.
    /// </summary>
    public class WhatsNewTests
    {
        [Fact]
        public void FeaturesOnceShownAreLeftOutUnlessAllAreAskedFor()
        {
            var setting = new WhatsNewSetting();
            setting.SetSettingsService(new MemorySettings());
            var service = new WhatsNewService(new WhatsNewHelper(), new Release(), setting);

            // The program's own feature resources must give at least one feature; otherwise the
            // later checks would pass with nothing to compare.
            var page = service.GetFeaturesToShow(false);
            Assert.NotEmpty(page.Features);
            service.UpdateShownFeatures(page);

            Assert.Empty(service.GetFeaturesToShow(false).Features);
            // Asking with true must return the same features, in the same order, as the first
            // page.
            Assert.Equal(page.Features.Select(f => f.Id), service.GetFeaturesToShow(true).Features.Select(f => f.Id));
        }

        private sealed class Release : IFeatureToggleService
        {
            public bool FeedbackEnabled => true;

            public bool IsRunningPreview => false;
        }

        private sealed class MemorySettings : ISettingsService
        {
            private readonly Dictionary<Type, object> values = new Dictionary<Type, object>();

            /// <summary>
            /// Values are keyed by the setting's type, so all instances of one setting class share
            /// a value. An unknown type reads as the given default.
            /// </summary>
            public T ReadSetting<T>(IReadSetting<T> setting, T defaultValue)
                => this.values.TryGetValue(setting.GetType(), out var value) ? (T)value : defaultValue;

            public void WriteSetting<T>(IReadSetting<T> setting, T value) => this.values[setting.GetType()] = value;
        }
    }
}
