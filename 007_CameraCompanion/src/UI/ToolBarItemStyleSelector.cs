/*
 * Gives RepeatButton containers the RepeatButtonStyle. For any other container, or when that style
 * is unset, it falls back to the default StyleSelector result.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace CameraCompanion.UI
{
    internal class ToolBarItemStyleSelector : StyleSelector
    {
        public Style RepeatButtonStyle { get; set; }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            Style style = null;

            if (container is RepeatButton)
            {
                style = RepeatButtonStyle;
            }

            return style ?? base.SelectStyle(item, container);
        }
    }
}
