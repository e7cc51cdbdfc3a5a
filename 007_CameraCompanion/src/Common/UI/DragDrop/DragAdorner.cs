/*
 * Shows a drag preview over the adorned element as one rectangle and moves it by adding a
 * translation to the adorner's transform. SetOffsets stores the offsets and asks the adorner layer
 * to update, and that update reads GetDesiredTransform again; the measure, arrange and
 * visual-child overrides all work on the rectangle.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace CameraCompanion.Common.UI.DragDrop
{
    /// <summary>
    /// The preview of the dragged element: a rectangle painted with the given brush, moved by offsets from where the drag started.
    /// </summary>
    internal class DragAdorner : Adorner
    {
        private readonly Rectangle child;
        private double offsetLeft;
        private double offsetTop;

        public DragAdorner(UIElement adornedElement, Size size, Brush brush)
            : base(adornedElement)
        {
            // Turning off hit testing keeps the preview from catching mouse input under the
            // pointer during the drag.
            child = new Rectangle
            {
                Fill = brush,
                Width = size.Width,
                Height = size.Height,
                IsHitTestVisible = false
            };
        }

        /// <summary>
        /// The rectangle is the only visual child, and GetVisualChild returns it for any index.
        /// </summary>
        protected override int VisualChildrenCount => 1;

        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            GeneralTransformGroup result = new GeneralTransformGroup();
            result.Children.Add(base.GetDesiredTransform(transform));
            // The translation comes after the layer's own transform, so offsets 10 and 5 move the
            // preview 10 right and 5 down from its normal placement.
            result.Children.Add(new TranslateTransform(offsetLeft, offsetTop));

            return result;
        }

        public void SetOffsets(double left, double top)
        {
            offsetLeft = left;
            offsetTop = top;
            // The layer update picks up the new offsets through GetDesiredTransform.
            UpdateLocation();
        }

        protected override Size MeasureOverride(Size constraint)
        {
            child.Measure(constraint);
            // The adorner takes the rectangle's desired size, which is the size given to the
            // constructor.
            return child.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            child.Arrange(new Rect(finalSize));
            return finalSize;
        }

        protected override Visual GetVisualChild(int index)
        {
            return child;
        }

        /// <summary>
        /// Does nothing when the adorner is not inside an adorner layer.
        /// </summary>
        private void UpdateLocation()
        {
            (Parent as AdornerLayer)?.Update(AdornedElement);
        }
    }
}
