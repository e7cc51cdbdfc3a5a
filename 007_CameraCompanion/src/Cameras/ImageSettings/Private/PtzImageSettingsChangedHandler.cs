/*
 * Binds the shared image setting change logic to the PTZ persister and its applier; it adds no
 * behavior of its own.
 */
using CameraCompanion.LiveView.MechanicalPtz;
using Common.Mediating;

namespace CameraCompanion.Cameras.ImageSettings.Private
{
    internal class PtzImageSettingsChangedHandler : ImageSettingsChangedHandler<IPtzService>, IPtzImageSettingsChangedHandler
    {
        public PtzImageSettingsChangedHandler(
            IImageSettingsApplier<IPtzService> imageSettingsApplier,
            IImageSettingsErrorHandler imageSettingsErrorHandler,
            IMediator mediator) 
            : base(imageSettingsApplier, imageSettingsErrorHandler, mediator)
        {
        }
    }
}
