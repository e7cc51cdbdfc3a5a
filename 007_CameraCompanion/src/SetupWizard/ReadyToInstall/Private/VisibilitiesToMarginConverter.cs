/*
 * Picks one of two margins for a multi-binding. It returns EqualMargin when at least one bound
 * visibility is Visible, otherwise NotEqualMargin, which is also the result when no values are
 * bound.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using CameraCompanion.Common.UI.Converters;

namespace CameraCompanion.SetupWizard.ReadyToInstall.Private;

internal sealed class VisibilitiesToMarginConverter : OneWayMultiValueConverter
{
    public Thickness EqualMargin { get; set; }

    public Thickness NotEqualMargin { get; set; }

    public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        // Every bound value must be a Visibility, because any other value makes the cast throw.
        return values.Cast<Visibility>().Any(v => v == Visibility.Visible) ? EqualMargin : NotEqualMargin;
    }
}
