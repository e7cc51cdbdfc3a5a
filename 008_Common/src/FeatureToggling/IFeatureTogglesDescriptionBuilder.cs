using System;

namespace Common.FeatureToggling
{
    /// <summary>
    /// Service is able to create a simple message that identifies any open features based from the type that is passed in.
    /// </summary>
    public interface IFeatureTogglesDescriptionBuilder
    {
        /// <summary>
        /// Builds a message identifying the open features for the given type.
        /// </summary>
        string GetFeatureTogglesDescription(Type type);
    }
}
