/*
 * View model of a full-screen camera sequence. It exposes one control view model per sequence item
 * and lets callers switch stretch mode and stream quality.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reactive.Linq;
using System;
using CameraCompanion.Cameras;
using CameraCompanion.LiveView.FullScreen.Private;
using CameraCompanion.LiveView.FullScreen.Sequence.Private;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Recordings.Playback;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using static Telvonex.Core.Logging.Log;

namespace CameraCompanion.LiveView.FullScreen.Sequence
{
    /// <summary>
    /// Implemented by SequenceControlViewModel.
    /// </summary>
    internal interface ISequenceControlViewModel : IViewModelBase
    {
        IEnumerable<ISequenceItemControlViewModel> SequenceItems { get; }

        void ChangeStretchMode(bool isStretching);

        /// <summary>
        /// Takes no argument, so the quality to switch to is decided inside the implementation.
        /// </summary>
        void ChangeStreamQuality();
    }
}
