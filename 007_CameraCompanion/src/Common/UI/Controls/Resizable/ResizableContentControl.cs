/*
 * Lets users move and resize content inside a grid whose first three columns and rows it rewrites
 * as star weights: the middle column and row give the content's extent, and the outer ones are
 * gaps. Pressing the content presenter or a corner polygon captures the mouse and selects the
 * control. Move events then turn pixel deltas into star units and shift weight between
 * neighbouring columns or rows. On release, or when a grid splitter drag completes, travel at or
 * above MinimumTranslation stores a normalized position and size in ContentX, ContentY,
 * ContentWidth and ContentHeight and sends it through ChangedCommand.
 */
namespace CameraCompanion.Common.UI.Controls.Resizable
{
    using CameraCompanion.Common.UI.Controls.Scaled;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Shapes;

    /// <summary>
    /// Every listed part is required: RegisterEventListeners and UnregisterEventListeners use each
    /// found element without a null check, so a template lacking one throws when the template is
    /// applied.
    /// </summary>
    [TemplatePart(Name = PART_HandleTopLeft, Type = typeof(Polygon))]
    [TemplatePart(Name = PART_HandleBottomRight, Type = typeof(Polygon))]
    [TemplatePart(Name = PART_HandleTopRight, Type = typeof(Polygon))]
    [TemplatePart(Name = PART_HandleBottomLeft, Type = typeof(Polygon))]
    [TemplatePart(Name = PART_ContentPresenter, Type = typeof(ContentPresenter))]
    [TemplatePart(Name = PART_GridSplitterLeft, Type = typeof(GridSplitter))]
    [TemplatePart(Name = PART_GridSplitterTop, Type = typeof(GridSplitter))]
    [TemplatePart(Name = PART_GridSplitterRight, Type = typeof(GridSplitter))]
    [TemplatePart(Name = PART_GridSplitterBottom, Type = typeof(GridSplitter))]
    internal sealed class ResizableContentControl : ScaledContentControl
    {
        /// <summary>
        /// Defaults to red, with AffectsRender so a change triggers a re-render; no code in this
        /// class reads it.
        /// </summary>
        public static readonly DependencyProperty SelectedBorderBrushProperty =
            DependencyProperty.Register(
                    nameof(SelectedBorderBrush),
                    typeof(Brush),
                    typeof(ResizableContentControl),
                    new FrameworkPropertyMetadata(Brushes.Red, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ResizeHandleBrushProperty =
            DependencyProperty.Register(
                    nameof(ResizeHandleBrush),
                    typeof(Brush),
                    typeof(ResizableContentControl),
                    new FrameworkPropertyMetadata(Brushes.Goldenrod, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Set to true by a mouse press on a handle or the content. The change callback dims the
        /// content presenter, and ResizableItemsControl watches the change to deselect the other
        /// containers.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register(
                    nameof(IsSelected),
                    typeof(bool),
                    typeof(ResizableContentControl),
                    new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, IsSelectedChangedCallback));

        /// <summary>
        /// Opacity given to the content presenter while selected (default 0.5). It is read only
        /// when IsSelected changes, so changing it while selected has no effect until the next
        /// selection change.
        /// </summary>
        public static readonly DependencyProperty SelectedOpacityProperty =
            DependencyProperty.Register(
                    nameof(SelectedOpacity),
                    typeof(double),
                    typeof(ResizableContentControl),
                    new PropertyMetadata(0.5));

        /// <summary>
        /// Executed with a ResizableContentControlChange after a move or resize that passes the
        /// threshold; when null, nothing is notified.
        /// </summary>
        public static readonly DependencyProperty ChangedCommandProperty =
            DependencyProperty.Register(
                    nameof(ChangedCommand),
                    typeof(ICommand),
                    typeof(ResizableContentControl),
                    new PropertyMetadata(null));

        /// <summary>
        /// Distance in this control's coordinate units that press-to-release travel, or a
        /// splitter's drag change, must reach on either axis to count as a change. The default of
        /// 0.001 lets nearly any movement count.
        /// </summary>
        public static readonly DependencyProperty MinimumTranslationProperty =
            DependencyProperty.Register(
                    nameof(MinimumTranslation),
                    typeof(double),
                    typeof(ResizableContentControl),
                    new FrameworkPropertyMetadata(0.001));

        private const string PART_GridSplitterLeft = "PART_GridSplitterLeft";
        private const string PART_GridSplitterTop = "PART_GridSplitterTop";
        private const string PART_GridSplitterRight = "PART_GridSplitterRight";
        private const string PART_GridSplitterBottom = "PART_GridSplitterBottom";
        private const string PART_ContentPresenter = "PART_ContentPresenter";
        private const string PART_HandleTopLeft = "PART_HandleTopLeft";
        private const string PART_HandleBottomLeft = "PART_HandleBottomLeft";
        private const string PART_HandleTopRight = "PART_HandleTopRight";
        private const string PART_HandleBottomRight = "PART_HandleBottomRight";

        private Polygon handleTopLeft;
        private Polygon handleBottomRight;
        private Polygon handleTopRight;
        private Polygon handleBottomLeft;
        private ContentPresenter contentPresenter;
        private GridSplitter gridSplitterLeft;
        private GridSplitter gridSplitterTop;
        private GridSplitter gridSplitterRight;
        private GridSplitter gridSplitterBottom;

        /// <summary>
        /// Pointer position, relative to this control, where the last applied step ended. Each axis
        /// is updated on its own, and only when that axis moved.
        /// </summary>
        private Point lastPosition;

        /// <summary>
        /// True between a press and its release; both move handlers ignore events while it is
        /// false.
        /// </summary>
        private bool isMouseCaptured;
        /// <summary>
        /// Press position kept for the whole drag, so release can measure total travel against
        /// MinimumTranslation.
        /// </summary>
        private Point startMovePosition;

        /// <summary>
        /// Points the default style key at this type so the style defined for it is picked up.
        /// </summary>
        static ResizableContentControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                    typeof(ResizableContentControl),
                    new FrameworkPropertyMetadata(typeof(ResizableContentControl)));
        }

        public ICommand ChangedCommand
        {
            get => (ICommand)GetValue(ChangedCommandProperty);
            set => SetValue(ChangedCommandProperty, value);
        }

        public double SelectedOpacity
        {
            get => (double)GetValue(SelectedOpacityProperty);
            set => SetValue(SelectedOpacityProperty, value);
        }

        public Brush SelectedBorderBrush
        {
            get => (Brush)GetValue(SelectedBorderBrushProperty);
            set => SetValue(SelectedBorderBrushProperty, value);
        }

        public Brush ResizeHandleBrush
        {
            get => (Brush)GetValue(ResizeHandleBrushProperty);
            set => SetValue(ResizeHandleBrushProperty, value);
        }

        public bool IsSelected
        {
            get => (bool)this.GetValue(IsSelectedProperty);
            set => this.SetValue(IsSelectedProperty, value);
        }

        public double MinimumTranslation
        {
            get => (double)GetValue(MinimumTranslationProperty);
            set => SetValue(MinimumTranslationProperty, value);
        }

        /// <summary>
        /// Resolves every part, attaches the handlers, and arranges for them to be removed on
        /// Unloaded. Removing OnReloaded stops a reload hook left from an earlier unload from
        /// registering the handlers a second time.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            contentPresenter = Template.FindName(PART_ContentPresenter, this) as ContentPresenter;

            handleTopLeft = Template.FindName(PART_HandleTopLeft, this) as Polygon;
            handleBottomRight = Template.FindName(PART_HandleBottomRight, this) as Polygon;
            handleTopRight = Template.FindName(PART_HandleTopRight, this) as Polygon;
            handleBottomLeft = Template.FindName(PART_HandleBottomLeft, this) as Polygon;

            gridSplitterLeft = Template.FindName(PART_GridSplitterLeft, this) as GridSplitter;
            gridSplitterTop = Template.FindName(PART_GridSplitterTop, this) as GridSplitter;
            gridSplitterRight = Template.FindName(PART_GridSplitterRight, this) as GridSplitter;
            gridSplitterBottom = Template.FindName(PART_GridSplitterBottom, this) as GridSplitter;

            RegisterEventListeners();
            Loaded -= OnReloaded;
            Unloaded += UnregisterEventListeners;
        }

        /// <summary>
        /// Runs once per reload: it unhooks itself, reattaches the handlers removed on unload, and
        /// hooks Unloaded again, so handlers are attached only while the control is loaded.
        /// </summary>
        private void OnReloaded(object o, RoutedEventArgs args)
        {
            Loaded -= OnReloaded;
            RegisterEventListeners();
            Unloaded += UnregisterEventListeners;
        }

        /// <summary>
        /// Uses SelectedOpacity when the new value is true and full opacity otherwise; if the
        /// presenter is not found, the opacity is left unchanged.
        /// </summary>
        private static void IsSelectedChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var isSelected = (bool)dependencyPropertyChangedEventArgs.NewValue;
            var selectedOpacity = (double)dependencyObject.GetValue(SelectedOpacityProperty);
            var presenter = VisualTreeHelperExtensions.TryFindChild<ContentPresenter>(dependencyObject, PART_ContentPresenter);

            if (presenter is not null)
            {
                presenter.Opacity = isSelected ? selectedOpacity : 1.0;
            }
        }

        /// <summary>
        /// Keeps the sum of two adjacent star weights constant while stopping one from going
        /// negative, by taking the shortfall from the other. Example: value1 -0.3 and value2 1.4
        /// become 0 and 1.1.
        /// </summary>
        private static void Clamp(ref double value1, ref double value2)
        {
            if (value1 < 0.0)
            {
                value2 = value2 + value1;
                value1 = 0.0;
            }
            else if (value2 < 0.0)
            {
                value1 = value1 + value2;
                value2 = 0.0;
            }
        }

        /// <summary>
        /// Outputs the raw difference and reports whether it is non-zero; double.Epsilon is the
        /// smallest positive double, so any real change passes.
        /// </summary>
        private static bool GetTranslation(double oldValue, double newValue, out double delta)
        {
            delta = newValue - oldValue;
            return Math.Abs(delta) > double.Epsilon;
        }

        /// <summary>
        /// Detaches every handler that RegisterEventListeners attached, then swaps the Unloaded
        /// hook for a Loaded hook so OnReloaded can restore them.
        /// </summary>
        private void UnregisterEventListeners(object o, RoutedEventArgs args)
        {
            handleTopLeft.MouseDown -= OnMouseLeftButtonDown;
            handleTopLeft.MouseMove -= OnHandleMouseMove;
            handleTopLeft.MouseUp -= OnMouseLeftButtonUp;

            handleBottomRight.MouseDown -= OnMouseLeftButtonDown;
            handleBottomRight.MouseMove -= OnHandleMouseMove;
            handleBottomRight.MouseUp -= OnMouseLeftButtonUp;

            handleTopRight.MouseDown -= OnMouseLeftButtonDown;
            handleTopRight.MouseMove -= OnHandleMouseMove;
            handleTopRight.MouseUp -= OnMouseLeftButtonUp;

            handleBottomLeft.MouseDown -= OnMouseLeftButtonDown;
            handleBottomLeft.MouseMove -= OnHandleMouseMove;
            handleBottomLeft.MouseUp -= OnMouseLeftButtonUp;

            contentPresenter.MouseDown -= OnMouseLeftButtonDown;
            contentPresenter.MouseMove -= OnContentMouseMove;
            contentPresenter.MouseUp -= OnMouseLeftButtonUp;

            gridSplitterLeft.DragCompleted -= OnGridSplitterDragCompleted;
            gridSplitterTop.DragCompleted -= OnGridSplitterDragCompleted;
            gridSplitterRight.DragCompleted -= OnGridSplitterDragCompleted;
            gridSplitterBottom.DragCompleted -= OnGridSplitterDragCompleted;

            Unloaded -= UnregisterEventListeners;
            Loaded += OnReloaded;
        }

        /// <summary>
        /// Corner polygons share the press and release handlers with the content presenter but have
        /// their own move handler. Splitters only report drag completion, because the GridSplitter
        /// does its own resizing.
        /// </summary>
        private void RegisterEventListeners()
        {
            handleTopLeft.MouseDown += OnMouseLeftButtonDown;
            handleTopLeft.MouseMove += OnHandleMouseMove;
            handleTopLeft.MouseUp += OnMouseLeftButtonUp;

            handleBottomRight.MouseDown += OnMouseLeftButtonDown;
            handleBottomRight.MouseMove += OnHandleMouseMove;
            handleBottomRight.MouseUp += OnMouseLeftButtonUp;

            handleTopRight.MouseDown += OnMouseLeftButtonDown;
            handleTopRight.MouseMove += OnHandleMouseMove;
            handleTopRight.MouseUp += OnMouseLeftButtonUp;

            handleBottomLeft.MouseDown += OnMouseLeftButtonDown;
            handleBottomLeft.MouseMove += OnHandleMouseMove;
            handleBottomLeft.MouseUp += OnMouseLeftButtonUp;

            contentPresenter.MouseDown += OnMouseLeftButtonDown;
            contentPresenter.MouseMove += OnContentMouseMove;
            contentPresenter.MouseUp += OnMouseLeftButtonUp;

            gridSplitterLeft.DragCompleted += OnGridSplitterDragCompleted;
            gridSplitterTop.DragCompleted += OnGridSplitterDragCompleted;
            gridSplitterRight.DragCompleted += OnGridSplitterDragCompleted;
            gridSplitterBottom.DragCompleted += OnGridSplitterDragCompleted;
        }

        /// <summary>
        /// Converts a pixel delta into star units: the delta's share of this control's width times
        /// the sum of the three column weights. Example: dx 30 with ActualWidth 300 and weights 1,
        /// 2, 1 gives 0.1 × 4 = 0.4.
        /// </summary>
        private double TransformTranslationX(double dx, ColumnDefinition c0, ColumnDefinition c1, ColumnDefinition c2)
        {
            var selfScale = dx / this.ActualWidth;
            var columnTotal = c0.Width.Value + c1.Width.Value + c2.Width.Value;
            return selfScale * columnTotal;
        }

        /// <summary>
        /// Same conversion as TransformTranslationX on the vertical axis, using ActualHeight and
        /// the row weights.
        /// </summary>
        private double TransformTranslationY(double dy, RowDefinition r0, RowDefinition r1, RowDefinition r2)
        {
            var selfScale = dy / ActualHeight;
            var columnTotal = r0.Height.Value + r1.Height.Value + r2.Height.Value;
            return selfScale * columnTotal;
        }

        /// <summary>
        /// Reads the first three column definitions of grid, so the grid must have at least three
        /// columns.
        /// </summary>
        private (ColumnDefinition c0, ColumnDefinition c1, ColumnDefinition c2) GetColumns()
        {
            return (grid.ColumnDefinitions[0], grid.ColumnDefinitions[1], grid.ColumnDefinitions[2]);
        }

        private (RowDefinition r0, RowDefinition r1, RowDefinition r2) GetRows()
        {
            return (grid.RowDefinitions[0], grid.RowDefinitions[1], grid.RowDefinitions[2]);
        }

        /// <summary>
        /// Moves the content's left edge by passing weight between the left gap and the middle
        /// column, leaving the right gap and the total unchanged. Continuing the
        /// TransformTranslationX example, a step of 0.4 turns weights 1, 2, 1 into 1.4, 1.6, 1.
        /// </summary>
        private void MoveLeftSide(MouseEventArgs e)
        {
            var p = e.GetPosition(this);
            if (!GetTranslation(lastPosition.X, p.X, out var dx))
            {
                return;
            }

            var (c0, c1, c2) = GetColumns();

            dx = TransformTranslationX(dx, c0, c1, c2);

            var left = c0.Width.Value + dx;
            var right = c1.Width.Value - dx;

            Clamp(ref left, ref right);

            c0.Width = new GridLength(left, GridUnitType.Star);
            c1.Width = new GridLength(right, GridUnitType.Star);

            // Updated even when Clamp limited the step, so the next step is measured from the
            // pointer rather than from where the edge stopped.
            lastPosition.X = p.X;
        }

        /// <summary>
        /// Moves the right edge by trading weight between the middle column and the right gap; a
        /// positive dx widens the content and narrows the gap.
        /// </summary>
        private void MoveRightSide(MouseEventArgs e)
        {
            var p = e.GetPosition(this);
            if (!GetTranslation(lastPosition.X, p.X, out var dx))
            {
                return;
            }

            var (c0, c1, c2) = GetColumns();

            dx = TransformTranslationX(dx, c0, c1, c2);

            var left = c1.Width.Value + dx;
            var right = c2.Width.Value - dx;

            Clamp(ref left, ref right);

            c1.Width = new GridLength(left, GridUnitType.Star);
            c2.Width = new GridLength(right, GridUnitType.Star);

            lastPosition.X = p.X;
        }

        /// <summary>
        /// Vertical counterpart of MoveLeftSide: the top gap row and the middle row exchange
        /// weight, and the bottom gap is untouched.
        /// </summary>
        private void MoveTopSide(MouseEventArgs e)
        {
            var p = e.GetPosition(this);
            if (!GetTranslation(lastPosition.Y, p.Y, out var dy))
            {
                return;
            }

            var (r0, r1, r2) = GetRows();

            dy = TransformTranslationY(dy, r0, r1, r2);

            var top = r0.Height.Value + dy;
            var bottom = r1.Height.Value - dy;

            Clamp(ref top, ref bottom);

            r0.Height = new GridLength(top, GridUnitType.Star);
            r1.Height = new GridLength(bottom, GridUnitType.Star);

            lastPosition.Y = p.Y;
        }

        /// <summary>
        /// Vertical counterpart of MoveRightSide: moving down grows the middle row and shrinks the
        /// bottom gap.
        /// </summary>
        private void MoveBottomSide(MouseEventArgs e)
        {
            var p = e.GetPosition(this);
            if (!GetTranslation(lastPosition.Y, p.Y, out var dy))
            {
                return;
            }

            var (r0, r1, r2) = GetRows();

            dy = TransformTranslationY(dy, r0, r1, r2);

            var top = r1.Height.Value + dy;
            var bottom = r2.Height.Value - dy;

            Clamp(ref top, ref bottom);

            r1.Height = new GridLength(top, GridUnitType.Star);
            r2.Height = new GridLength(bottom, GridUnitType.Star);

            lastPosition.Y = p.Y;
        }

        /// <summary>
        /// Capturing the sender keeps its move and release events arriving after the pointer leaves
        /// it. The press point seeds both the step origin and the travel origin. Setting IsSelected
        /// triggers the dimming callback and, inside ResizableItemsControl, raises this control
        /// above the others.
        /// </summary>
        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Mouse.Capture((UIElement)sender);

            isMouseCaptured = true;
            lastPosition = e.GetPosition(this);
            startMovePosition = lastPosition;

            e.Handled = true;

            IsSelected = true;
        }

        /// <summary>
        /// Ends the drag and compares press-to-release travel on each axis with MinimumTranslation.
        /// With the default, a click without movement has zero travel and raises nothing.
        /// </summary>
        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Mouse.Capture(null);

            isMouseCaptured = false;
            e.Handled = true;

            var position = e.GetPosition(this);

            var didPositionOrSizeChange =
                Math.Abs(position.X - startMovePosition.X) >= MinimumTranslation ||
                Math.Abs(position.Y - startMovePosition.Y) >= MinimumTranslation;

            if (didPositionOrSizeChange)
            {
                OnMoveOrResize();
            }
        }

        /// <summary>
        /// Moving shifts star weight between the leading and trailing gaps on each telvonex, so the
        /// content keeps its size. At a view edge, Clamp stops the gap at zero.
        /// </summary>
        private void OnContentMouseMove(object sender, MouseEventArgs e)
        {
            if (!isMouseCaptured)
            {
                return;
            }

            // Only the presenter's own events move the content; corner handles have their own
            // handler.
            if (sender != contentPresenter)
            {
                return;
            }

            var position = e.GetPosition(this);

            // Both gaps change by the same amount in opposite directions, so the middle weights
            // stay the same. Example: left gap 0.1 and a step of -0.4 give -0.3 and a right gap of
            // 1.4, which Clamp turns into 0 and 1.1.
            if (GetTranslation(lastPosition.X, position.X, out var dx))
            {
                var (c0, c1, c2) = GetColumns();

                dx = TransformTranslationX(dx, c0, c1, c2);

                var left = c0.Width.Value + dx;
                var right = c2.Width.Value - dx;

                Clamp(ref left, ref right);

                c0.Width = new GridLength(left, GridUnitType.Star);
                c2.Width = new GridLength(right, GridUnitType.Star);

                lastPosition.X = position.X;
            }

            if (GetTranslation(lastPosition.Y, position.Y, out var dy))
            {
                var (r0, r1, r2) = GetRows();

                dy = TransformTranslationY(dy, r0, r1, r2);

                var top = r0.Height.Value + dy;
                var bottom = r2.Height.Value - dy;

                Clamp(ref top, ref bottom);

                r0.Height = new GridLength(top, GridUnitType.Star);
                r2.Height = new GridLength(bottom, GridUnitType.Star);

                lastPosition.Y = position.Y;
            }

            e.Handled = true;
        }

        /// <summary>
        /// A corner handle moves both of its adjacent edges, one call per telvonex; each call reads the
        /// same pointer position.
        /// </summary>
        private void OnHandleMouseMove(object sender, MouseEventArgs e)
        {
            if (!isMouseCaptured)
            {
                return;
            }

            // Each Move call updates only its own axis of lastPosition, so the horizontal and
            // vertical steps do not interfere. Events from any other sender move nothing but are
            // still marked handled.
            if (sender == handleTopLeft)
            {
                MoveLeftSide(e);
                MoveTopSide(e);
            }
            else if (sender == handleBottomLeft)
            {
                MoveLeftSide(e);
                MoveBottomSide(e);
            }
            else if (sender == handleTopRight)
            {
                MoveRightSide(e);
                MoveTopSide(e);
            }
            else if (sender == handleBottomRight)
            {
                MoveRightSide(e);
                MoveBottomSide(e);
            }

            e.Handled = true;
        }

        /// <summary>
        /// The GridSplitter has already resized during the drag; this only decides whether to
        /// report it. Cancelled drags are skipped, and the total change on one axis must reach
        /// MinimumTranslation.
        /// </summary>
        private void OnGridSplitterDragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            if (e.Canceled)
            {
                return;
            }

            var didPositionOrSizeChange =
                Math.Abs(e.HorizontalChange) >= MinimumTranslation ||
                Math.Abs(e.VerticalChange) >= MinimumTranslation;

            if (didPositionOrSizeChange)
            {
                OnMoveOrResize();
            }
        }

        /// <summary>
        /// Stores the normalized geometry on the control before executing the command, so a command
        /// handler that reads ContentX and the rest sees the new values.
        /// </summary>
        private void OnMoveOrResize()
        {
            var (position, size) = this.GetNormalizedContentPositionAndSize();

            this.ContentX = position.X;
            this.ContentY = position.Y;
            this.ContentWidth = size.Width;
            this.ContentHeight = size.Height;

            ChangedCommand?.Execute(new ResizableContentControlChange(position, size));
        }

        /// <summary>
        /// Uses the laid-out ActualWidth and ActualHeight rather than star weights, and gives the
        /// left gap and middle column as fractions of the total. Example: columns of 75, 150 and 75
        /// pixels give X 0.25 and width 0.5.
        /// </summary>
        private (Point position, Size size) GetNormalizedContentPositionAndSize()
        {
            var (c0, c1, c2) = GetColumns();

            var widthTotal = c0.ActualWidth + c1.ActualWidth + c2.ActualWidth;
            var notmDx = c0.ActualWidth / widthTotal;
            var normWidth = c1.ActualWidth / widthTotal;

            var (r0, r1, r2) = GetRows();

            var heightTotal = r0.ActualHeight + r1.ActualHeight + r2.ActualHeight;
            var normDy = r0.ActualHeight / heightTotal;
            var normHeight = r1.ActualHeight / heightTotal;

            return (
                new Point(notmDx, normDy),
                new Size(normWidth, normHeight)
            );
        }
    }
}
