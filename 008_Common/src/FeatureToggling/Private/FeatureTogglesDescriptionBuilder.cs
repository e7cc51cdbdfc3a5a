using System;
using System.Linq;
using System.Reflection;

namespace Common.FeatureToggling.Private
{
    /// <inheritdoc />
    internal class FeatureTogglesDescriptionBuilder : IFeatureTogglesDescriptionBuilder
    {
        /// <summary>
        /// Names the public static bool fields and properties of the type that are true, for
        /// example "Open features in Features: IsPreview", or "none".
        /// </summary>
        public string GetFeatureTogglesDescription(Type type)
        {
            const BindingFlags PublicStatic = BindingFlags.Public | BindingFlags.Static;
            var openFeatures = type.GetFields(PublicStatic)
                .Where(field => field.FieldType == typeof(bool) && (bool)field.GetValue(null))
                .Select(field => field.Name)
                .Concat(type.GetProperties(PublicStatic)
                    .Where(property => property.PropertyType == typeof(bool) && (bool)property.GetValue(null))
                    .Select(property => property.Name))
                .ToList();

            return $"Open features in {type.Name}: {(openFeatures.Count == 0 ? "none" : string.Join(", ", openFeatures))}";
        }
    }
}
