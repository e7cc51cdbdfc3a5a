using System;
using System.ComponentModel;

namespace CameraCompanion.Configuration
{
    /// <summary>
    /// A sub page of a configuration page; a hidden sub page gives up the selection.
    /// </summary>
    internal interface IConfigurationSubItem : INotifyPropertyChanged, IDisposable
    {
        bool IsVisible { get; }
    }
}
