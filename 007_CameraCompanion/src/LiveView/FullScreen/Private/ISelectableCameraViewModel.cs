/*
 * A selectable, disposable camera entry for full screen, exposing the camera and its display name.
 */
using System;
using Telvonex.UI.Mvvm;
using CameraCompanion.Cameras;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.LiveView.FullScreen.Private
{
    /// <summary>
    /// Implemented by SelectableCameraViewModel.
    /// </summary>
    internal interface ISelectableCameraViewModel : ISelectable, IDisposable
    {
        string CameraName { get; }

        Camera Camera { get; }
    }
}
