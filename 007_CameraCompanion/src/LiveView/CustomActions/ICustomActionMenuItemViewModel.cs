/*
 * Disposable menu item exposing custom action view models and whether they can be invoked.
 */
using System;
using System.Collections.Generic;
using CameraCompanion.LiveView.CustomActions.Private;

namespace CameraCompanion.LiveView.CustomActions
{
    interface ICustomActionMenuItemViewModel : IDisposable
    {
        IEnumerable<CustomActionViewModel> CustomActionViewModels { get; }
        bool CanInvokeCustomActions { get; }
    }
}
