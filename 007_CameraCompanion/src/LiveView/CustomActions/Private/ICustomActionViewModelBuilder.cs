/*
 * Builds custom action view models for one camera from the action rules passed in, returning them
 * as a sequence.
 */
using System.Collections.Generic;
using CameraCompanion.Cameras;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix.ActionRules;

namespace CameraCompanion.LiveView.CustomActions.Private
{
    internal interface ICustomActionViewModelBuilder
    {
        IEnumerable<CustomActionViewModel> BuildCustomActionViewModels(Camera camera, IEnumerable<ActionRule> customActionRules);
    }
}
