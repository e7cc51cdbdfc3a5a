using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace CameraCompanion.Common.UI.TemplateSelectors
{
    /// <summary>
    /// A data template selector that selects the template based on the value of a property.
    /// </summary>
    /// <remarks>
    /// To set a target value, use <see cref="DataTemplateValueSelector.DataTemplates"/> 
    /// to add a data template to the dictionary. To set a default value, use 
    /// <see cref="DataTemplateValueSelector.Default"/>.
    /// </remarks>
    public class DataTemplateValueSelector : DataTemplateSelector
    {
        /// <summary>
        /// Must name a public property of the item. Items that lack it get Default.
        /// </summary>
        public string? TargetProperty { get; set; }

        /// <inheritdoc />
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The lookup key is the property value's ToString() text. For example, an enum value
            // Ready matches only the string key "Ready".
            string? value = item?.GetType().GetProperty(TargetProperty!)?.GetValue(item, null)?.ToString();

            // A null item, a null property value or an unmatched text all fall back to Default.
            if (value is null || !DataTemplates.TryGetValue(value, out var template))
            {
                return Default;
            }

            return template;
        }

        /// <summary>
        /// Gets the collection of data templates to use when the target value is matched.
        /// </summary>
        /// <remarks>
        /// This collection should contain {TargetValue : DataTemplate}.
        /// </remarks>
        public Dictionary<object, DataTemplate> DataTemplates { get; } = new();

        /// <summary>
        /// Gets / sets the default data template to use when the target value is not matched.
        /// </summary>
        public DataTemplate Default { get; set; } = new();
    }
}
