/*
 * Wraps a factory delegate so that callers can create a view mode selection service for a given
 * dewarping transform. Each Create call invokes the delegate once.
 */
namespace CameraCompanion.Media.ViewModes.Private
{
    using System;

    using ValleRa;

    using NotNullableAttribute = Telvonex.Core.Contracts.NotNullableAttribute;

    internal class ViewModeSelectionServiceProvider : CameraCompanion.Common.Service.IProvider<IDewarpingTransform, IViewModeSelectionService>
    {
        private readonly Func<IDewarpingTransform, IViewModeSelectionService> provider;

        public ViewModeSelectionServiceProvider([NotNullable] Func<IDewarpingTransform, IViewModeSelectionService> provider) => this.provider = provider;

        public IViewModeSelectionService Create(IDewarpingTransform transform) => provider.Invoke(transform);
    }
}
