/*
 * One item of a full-screen sequence. It holds its camera id, context-menu and stretch state, and
 * the window commands, starts streaming on request, and is disposable.
 */
using System;
using CameraCompanion.Cameras;
using CameraCompanion.LiveView.FullScreen.Sequence;

namespace CameraCompanion.LiveView.FullScreen.Sequence.Private
{
    /// <summary>
    /// Implemented by SequenceItemControlViewModel.
    /// </summary>
    internal interface ISequenceItemControlViewModel : IDisposable
    {
        CameraId CameraId { get; }

        bool IsContextMenuOpen { get; set; }

        SequenceWindowCommands SequenceWindowCommands { get; }

        bool IsStretchingVideo { get; set; }

        void StartStreaming();
    }
}
