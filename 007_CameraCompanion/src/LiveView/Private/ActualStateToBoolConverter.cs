using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using CameraCompanion.Common.UI.Converters;
using CameraCompanion.Media.Video;

namespace CameraCompanion.LiveView.Private
{
    /// <summary>
    /// Converts the state of the stream to a bool, indicating if it is an error
    /// </summary>
	internal class ActualStateToBoolConverter : OneWayValueConverter
    {
        /// <summary>
        /// Converts to a boolean result, which is false while the media stream is playing or connecting and true
        /// otherwise.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The <see cref="Type" /> of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A boolean, or <see cref="Binding.DoNothing" /> if <paramref name="value"/> is not of type
        /// <see cref="ActualState"/>
        /// </returns>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The type test alone also rejects UnsetValue, because UnsetValue is not an
            // ActualState.
            if (!(value is ActualState) || value == DependencyProperty.UnsetValue)
            {
                return Binding.DoNothing;
            }

            var state = (ActualState) value;
            // Playing and Connecting map to false and every other state maps to true, so any state
            // added to ActualState later will show as an error.
            if (state == ActualState.Playing)
            {
                return false;
            }

            return state != ActualState.Connecting;
        }
    }
}
