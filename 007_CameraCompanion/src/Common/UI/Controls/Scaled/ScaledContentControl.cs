/*
 * Places the content inside a three-by-three star grid from four fractional properties. Any change
 * to a property recalculates the grid's column widths and row heights. Before the template
 * supplies the grid, a change does nothing, so applying the template recalculates once with the
 * current values.
 */
namespace CameraCompanion.Common.UI.Controls.Scaled
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// The content control that the resizable item control builds on. Its template holds a
    /// three-by-three star-sized grid (PART_Grid); ContentX, ContentY, ContentWidth and ContentHeight
    /// give the content's place in it as fractions of the whole, and set the star weights of the
    /// columns and rows before, of and after the content.
    /// </summary>
    [TemplatePart(Name = PART_Grid, Type = typeof(Grid))]
    internal class ScaledContentControl : ContentControl
    {
        /// <summary>
        /// The defaults, X and Y of 0 with width and height of 1, give the content the whole area.
        /// </summary>
        public static readonly DependencyProperty ContentXProperty =
            DependencyProperty.Register(nameof(ContentX), typeof(double), typeof(ScaledContentControl), new PropertyMetadata(0.0, OnGeometryChanged));

        public static readonly DependencyProperty ContentYProperty =
            DependencyProperty.Register(nameof(ContentY), typeof(double), typeof(ScaledContentControl), new PropertyMetadata(0.0, OnGeometryChanged));

        public static readonly DependencyProperty ContentWidthProperty =
            DependencyProperty.Register(nameof(ContentWidth), typeof(double), typeof(ScaledContentControl), new PropertyMetadata(1.0, OnGeometryChanged));

        public static readonly DependencyProperty ContentHeightProperty =
            DependencyProperty.Register(nameof(ContentHeight), typeof(double), typeof(ScaledContentControl), new PropertyMetadata(1.0, OnGeometryChanged));

        /// <summary>
        /// Must match the grid name in the control template, or nothing is laid out.
        /// </summary>
        private const string PART_Grid = "PART_Grid";

        /// <summary>
        /// The template's grid; null until the template is applied.
        /// </summary>
        protected Grid grid;

        public double ContentX
        {
            get { return (double)GetValue(ContentXProperty); }
            set { SetValue(ContentXProperty, value); }
        }

        public double ContentY
        {
            get { return (double)GetValue(ContentYProperty); }
            set { SetValue(ContentYProperty, value); }
        }

        public double ContentWidth
        {
            get { return (double)GetValue(ContentWidthProperty); }
            set { SetValue(ContentWidthProperty, value); }
        }

        public double ContentHeight
        {
            get { return (double)GetValue(ContentHeightProperty); }
            set { SetValue(ContentHeightProperty, value); }
        }

        /// <summary>
        /// The grid is found and updated here because property changes made before the template
        /// existed were skipped.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            grid = Template.FindName(PART_Grid, this) as Grid;
            UpdateGrid();
        }

        /// <summary>
        /// A property-changed callback is static, so it forwards to the instance that changed.
        /// </summary>
        private static void OnGeometryChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            ((ScaledContentControl)dependencyObject).UpdateGrid();
        }

        /// <summary>
        /// Also runs with a grid of more than three columns or rows, changing only the first three
        /// of each.
        /// </summary>
        private void UpdateGrid()
        {
            // Returns quietly when there is no grid or it has fewer than three columns or rows,
            // leaving the layout as it is.
            if (grid == null || grid.ColumnDefinitions.Count < 3 || grid.RowDefinitions.Count < 3)
            {
                return;
            }

            // The three weights are relative. For example, ContentX 0.25 and ContentWidth 0.5 give
            // 0.25, 0.5 and 0.25, so the content takes the middle half.
            grid.ColumnDefinitions[0].Width = new GridLength(ContentX, GridUnitType.Star);
            grid.ColumnDefinitions[1].Width = new GridLength(ContentWidth, GridUnitType.Star);
            // The trailing weight is clamped at zero. For example, ContentX 0.6 and ContentWidth
            // 0.6 give 0.6, 0.6 and 0, so the content gets half the width. The leading and content
            // values are not clamped, and WPF's GridLength rejects a negative one.
            grid.ColumnDefinitions[2].Width = new GridLength(System.Math.Max(0, 1 - ContentX - ContentWidth), GridUnitType.Star);

            // Rows follow the same rule as columns, using ContentY and ContentHeight.
            grid.RowDefinitions[0].Height = new GridLength(ContentY, GridUnitType.Star);
            grid.RowDefinitions[1].Height = new GridLength(ContentHeight, GridUnitType.Star);
            grid.RowDefinitions[2].Height = new GridLength(System.Math.Max(0, 1 - ContentY - ContentHeight), GridUnitType.Star);
        }
    }
}
