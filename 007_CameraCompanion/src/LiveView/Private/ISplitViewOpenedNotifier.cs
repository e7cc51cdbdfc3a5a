/*
 * Raises the nullable SplitViewOpened event to tell listeners that a split view was opened.
 */
using System;

namespace CameraCompanion.LiveView.Private
{
    internal interface ISplitViewOpenedNotifier
    {
        event EventHandler? SplitViewOpened;
    }
}
