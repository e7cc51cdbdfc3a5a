using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace CameraCompanion.Common.UI.MarkupExtensions.FilterSource
{
    public interface IFilter
    {
        bool Filter(object item);
    }
}
