using System;

namespace CameraCompanion.LiveView
{
    internal interface ISplitViewOpenedNotifier
    {
        event EventHandler SplitViewOpened;
    }
}
