/*
 * Binds the shared image setting change logic to the optics persister, so changes go through the
 * optics applier; it adds no behavior of its own.
 */
using CameraCompanion.Cameras.FocusAndZoom;
using Common.Mediating;

namespace CameraCompanion.Cameras.ImageSettings.Private
{
    internal class OpticsSetupImageSettingsChangedHandler
        : ImageSettingsChangedHandler<IOpticsService>, IOpticsSetupImageSettingsChangedHandler
    {
        public OpticsSetupImageSettingsChangedHandler(
            IImageSettingsApplier<IOpticsService> imageSettingsApplier,
            IImageSettingsErrorHandler imageSettingsErrorHandler,
            IMediator mediator)
            : base(imageSettingsApplier, imageSettingsErrorHandler, mediator)
        {
        }
    }
}
