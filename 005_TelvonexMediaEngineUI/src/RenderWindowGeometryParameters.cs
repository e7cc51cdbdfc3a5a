/*
 * Carries, in one immutable object, what is needed to place a render window over an element: the
 * element, its main window, the background brush, the clip margin and an automation id.
 */
using System.Windows;
using System.Windows.Media;
using Telvonex.Core.Contracts;

namespace Telvonex.MediaEngine.UI
{
    public class RenderWindowGeometryParameters
    {
        public RenderWindowGeometryParameters(
            FrameworkElement element,
            Window primaryWindow,
            Brush renderWindowBackground,
            Thickness renderWindowMargin,
            string automationId)
        {
            // The element, window and brush are checked through Parameter.RequiresNotNull. Margin
            // is a struct, and automationId is not checked, so it may be null.
            Parameter.RequiresNotNull(element);
            Parameter.RequiresNotNull(primaryWindow);
            Parameter.RequiresNotNull(renderWindowBackground);

            PrimaryWindow = primaryWindow;
            ElementAttachedTo = element;
            Background = renderWindowBackground;
            Margin = renderWindowMargin;
            AutomationId = automationId;
        }

        public Window PrimaryWindow { get; }

        public FrameworkElement ElementAttachedTo { get; }

        public Brush Background { get; }

        public Thickness Margin { get; }

        public string AutomationId { get; }
    }
}
