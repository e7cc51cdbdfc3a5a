/*
 * Binds the shared image setting change logic to the param client persister and its applier; it
 * adds no behavior of its own.
 */
using CameraCompanion.Wrappers.Vapix.Param;
using Common.Mediating;

namespace CameraCompanion.Cameras.ImageSettings.Private
{
    internal class ParamImageSettingsChangedHandler : ImageSettingsChangedHandler<IParamClientWrapper>, IParamImageSettingsChangedHandler
    {
        public ParamImageSettingsChangedHandler(
            IImageSettingsApplier<IParamClientWrapper> imageSettingsApplier,
            IImageSettingsErrorHandler imageSettingsErrorHandler,
            IMediator mediator) :
            base(imageSettingsApplier, imageSettingsErrorHandler, mediator)
        {
        }
    }
}
