/*
 * Exposes two sequences of Feature entries for the What's New area: Features and, kept apart from
 * them, PreviewFeatures.
 */
using System.Collections.Generic;
using CameraCompanion.ApplicationWindow.WhatsNew;

namespace CameraCompanion.ApplicationWindow.WhatsNew.Private
{
    /// <summary>
    /// Implemented by WhatsNewHelper.
    /// </summary>
    internal interface IWhatsNewHelper
    {
        IEnumerable<Feature> Features { get; }

        IEnumerable<Feature> PreviewFeatures { get; }
    }
}
