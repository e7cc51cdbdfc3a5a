using System.Collections.Generic;
using CameraCompanion.Cameras;
using CameraCompanion.LiveView.CustomActions.Private;
using Telvonex.Vapix.ActionRules;

namespace CameraCompanion.LiveView.CustomActions
{
    internal interface ICustomActionViewModelBuilder
    {
        IEnumerable<CustomActionViewModel> BuildCustomActionViewModels(Camera camera, IEnumerable<ActionRule> customActionRules);
    }
}
