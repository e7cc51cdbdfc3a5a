using CameraCompanion.Devices.ProductInfo;
using System.Collections.Immutable;

namespace CameraCompanion.Configuration.NonCameraDevice
{
    /// <summary>
    /// Parameters for <see cref="Views.DevicesConfigurationView"/>.
    /// </summary>
    public sealed class DevicesConfigurationViewModelParameters
    {
        /// <param name="title">Title of <see cref="Views.DevicesConfigurationView"/>.</param>
        /// <param name="iconTemplateName">Icon of <see cref="Views.DevicesConfigurationView"/>.</param>
        /// <param name="productTypes">
        /// The product types supported by <see cref="Views.DevicesConfigurationView"/>.
        /// <see cref="Views.DevicesConfigurationView"/> lists all devices of the product types provided.
        /// </param>
        public DevicesConfigurationViewModelParameters(string title, string iconTemplateName, params ProductType[] productTypes)
        {
            // Copies the params array into an immutable array, so later changes to the caller's
            // array do not affect the product types; passing none gives an empty list.
            ProductTypes = ImmutableArray.Create(productTypes);
            Title = title;
            IconTemplateName = iconTemplateName;
        }

        /// <inheritdoc cref="DevicesConfigurationViewModelParameters.DevicesConfigurationViewModelParameters(string, string, ProductType[])"/>
        public System.Collections.Immutable.IImmutableList<ProductType> ProductTypes { get; }

        /// <inheritdoc cref="DevicesConfigurationViewModelParameters.DevicesConfigurationViewModelParameters(string, string, ProductType[])"/>
        public string Title { get; }

        /// <inheritdoc cref="DevicesConfigurationViewModelParameters.DevicesConfigurationViewModelParameters(string, string, ProductType[])"/>
        public string IconTemplateName { get; }
    }
}
