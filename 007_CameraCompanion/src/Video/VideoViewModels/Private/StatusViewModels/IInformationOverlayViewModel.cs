/*
 * Declares no members of its own, so implementations are only required to be disposable.
 */
using System;

namespace CameraCompanion.Video.VideoViewModels.Private.StatusViewModels
{
    internal interface IInformationOverlayViewModel : IDisposable
    {
    }
}
