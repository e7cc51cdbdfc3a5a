using System.Collections.Generic;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.LiveView.FullScreen.Sequence
{
    internal interface ISequenceControlViewModel : IViewModelBase
    {
        IEnumerable<ISequenceItemControlViewModel> SequenceItems { get; }

        void ChangeStretchMode(bool isStretching);

        void ChangeStreamQuality();
    }
}
