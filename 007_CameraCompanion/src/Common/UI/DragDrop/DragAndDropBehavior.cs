/*
 * Makes the associated element both a drag source and a drop target. A left mouse press starts a
 * blocking DoDragDrop that carries the behavior's DataContext. DragCommand is called with
 * IsStarting true before the drag and false after it, and then the adorner is removed. As a
 * target, the element accepts data in the DropType format, or in the runtime type of DataContext
 * when DropType is not set. On a drop it passes the dropped item and its own DataContext to
 * DroppedItemCommand. While the element's own payload is dragged over it, a half-transparent copy
 * of the element is drawn on VisualLayer's adorner layer and follows the cursor. startPoint and
 * dragAdorner carry that state across the events.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Common.UI.DragDrop
{
    /// <summary>
    /// Drag and drop implementation by hooking into the drop lifecycle and adding an adorner.
    /// </summary>
    internal class DragAndDropBehavior : BehaviorBase<FrameworkElement>
    {
        /// <summary>
        /// This is the opacity of the VisualBrush that draws the dragged copy.
        /// </summary>
        private const double DragAdornerOpacity = 0.5;

        /// <summary>
        /// This value is the drag payload and the DroppedOn argument. It is separate from
        /// AssociatedObject.DataContext, which HandleDragEnter compares the payload against.
        /// </summary>
        public static readonly DependencyProperty DataContextProperty =
            DependencyProperty.Register(
                nameof(DataContext),
                typeof(object),
                typeof(DragAndDropBehavior), new PropertyMetadata(null));

        public static readonly DependencyProperty VisualLayerProperty =
            DependencyProperty.Register(
                nameof(VisualLayer),
                typeof(FrameworkElement),
                typeof(DragAndDropBehavior),
                new PropertyMetadata(default));

        public static readonly DependencyProperty DroppedItemCommandProperty =
            DependencyProperty.Register(
                nameof(DroppedItemCommand),
                typeof(ICommand),
                typeof(DragAndDropBehavior),
                new PropertyMetadata(default));

        public static readonly DependencyProperty IsDragAllowedProperty =
            DependencyProperty.Register(
                nameof(IsDragAllowed),
                typeof(bool),
                typeof(DragAndDropBehavior),
                new PropertyMetadata(true));

        /// <summary>
        /// When set, this overrides the data format used for drag enter and drop checks.
        /// </summary>
        public static readonly DependencyProperty DropTypeProperty =
            DependencyProperty.Register(
                nameof(DropType),
                typeof(Type),
                typeof(DragAndDropBehavior),
                new PropertyMetadata(default));

        public static readonly DependencyProperty DragCommandProperty =
            DependencyProperty.Register(
                nameof(DragCommand),
                typeof(ICommand),
                typeof(DragAndDropBehavior),
                new PropertyMetadata(default));

#pragma warning disable CA1044 // Properties should not be write only
        public object DataContext
        {
            get => GetValue(DataContextProperty);
            set => SetValue(DataContextProperty, value);
        }
#pragma warning restore CA1044 // Properties should not be write only

        public Type? DropType
        {
            get => (Type?)GetValue(DropTypeProperty);
            set => SetValue(DropTypeProperty, value);
        }

        public FrameworkElement VisualLayer
        {
            get => (FrameworkElement)GetValue(VisualLayerProperty);
            set => SetValue(VisualLayerProperty, value);
        }

        public ICommand DroppedItemCommand
        {
            get => (ICommand)GetValue(DroppedItemCommandProperty);
            set => SetValue(DroppedItemCommandProperty, value);
        }

        public bool IsDragAllowed
        {
            get => (bool)GetValue(IsDragAllowedProperty);
            set => SetValue(IsDragAllowedProperty, value);
        }

        public ICommand? DragCommand
        {
            get => (ICommand)GetValue(DragCommandProperty);
            set => SetValue(DragCommandProperty, value);
        }

        protected override void Initialize()
        {
            base.Initialize();
            // Without AllowDrop the element receives no DragEnter, DragOver or Drop events.
            AssociatedObject.AllowDrop = true;

            AssociatedObject.MouseLeftButtonDown += HandleMouseLeftButtonDown;
            AssociatedObject.DragEnter += HandleDragEnter;
            AssociatedObject.DragOver += HandleDragOver;
            AssociatedObject.DragLeave += HandleDragLeave;
            AssociatedObject.Drop += HandleDrop;
            AssociatedObject.GiveFeedback += HandleGiveFeedback;
        }

        /// <summary>
        /// This detaches the same six handlers that Initialize attached.
        /// </summary>
        protected override void Uninitialize()
        {
            base.Uninitialize();

            AssociatedObject.MouseLeftButtonDown -= HandleMouseLeftButtonDown;
            AssociatedObject.DragEnter -= HandleDragEnter;
            AssociatedObject.DragOver -= HandleDragOver;
            AssociatedObject.DragLeave -= HandleDragLeave;
            AssociatedObject.Drop -= HandleDrop;
            AssociatedObject.GiveFeedback -= HandleGiveFeedback;
        }

        /// <summary>
        /// For example, with DropType null and a string DataContext, the format is typeof(string).
        /// </summary>
        private Type? GetDropType() => DropType ?? DataContext?.GetType();

        /// <summary>
        /// This holds the cursor position in screen pixels at mouse down, which is the origin for
        /// the adorner offset.
        /// </summary>
        private Point startPoint;
        private DragAdorner? dragAdorner;

        private void HandleMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The position is recorded on every press, even when no drag follows.
            startPoint = CursorPositionRetriever.GetCursorPosition();

            // A drag starts only when dragging is allowed and DataContext is set.
            if (IsDragAllowed && sender is FrameworkElement element && DataContext is not null)
            {
                DragCommand!.Execute(new DragParameters(DataContext, true));
                try
                {
                    // DoDragDrop returns only after the drag has finished, so the end notification
                    // and the adorner removal run after the drop or cancel.
                    System.Windows.DragDrop.DoDragDrop(element, DataContext, DragDropEffects.Move);
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    // A non-fatal failure is logged, and the end notification still runs.
                    Log.Warn($"Error occured while dragging item. {ex}");
                }

                DragCommand.Execute(new DragParameters(DataContext, false));
                RemoveDragAdorner();
            }
        }

        private void HandleDragEnter(object _, DragEventArgs e)
        {
            // Data in any other format sets the effect to None.
            if (e.Data.GetDataPresent(GetDropType()!))
            {
                // The adorner is created only when the dragged data equals the element's own
                // DataContext, so it appears when the source element is dragged over itself. The
                // null check stops a repeated enter from adding a second adorner.
                if ((e.Data.GetData(GetDropType()!)?.Equals(
                        AssociatedObject.DataContext) ?? false) &&
                    dragAdorner is null)
                {
                    CreateDragAdorner(AssociatedObject);
                }
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }

            e.Handled = true;
        }

        private void HandleDragOver(object _, DragEventArgs e)
        {
            // Every DragOver sets Move, whatever the data format.
            e.Effects = DragDropEffects.Move;
            e.Handled = true;
        }

        private void HandleDragLeave(object _, DragEventArgs e)
        {
            e.Effects = DragDropEffects.None;
            e.Handled = true;
        }

        private void HandleDrop(object _, DragEventArgs e)
        {
            if (!e.Data.GetDataPresent(GetDropType()!))
            {
                return;
            }

            var droppedItem = e.Data.GetData(GetDropType()!);

            // When the command is null or CanExecute is false, nothing runs, but the drop is still
            // logged.
            if (DroppedItemCommand?.CanExecute(droppedItem) ?? false)
            {
                // The element's DataContext becomes the DroppedOn target.
                DragAndDropParameter parameter = new(droppedItem, DataContext);
                DroppedItemCommand.Execute(parameter);
            }

            Log.Debug($"Dropped {droppedItem}.");
        }

        /// <summary>
        /// GiveFeedback fires repeatedly on the source during the drag, which keeps the adorner
        /// under the cursor.
        /// </summary>
        private void HandleGiveFeedback(object _, GiveFeedbackEventArgs e)
        {
            UpdateDragAdornerPosition();
            e.Handled = true;
        }

        private void CreateDragAdorner(UIElement draggedItem)
        {
            VisualBrush visualBrush = new(draggedItem) { Opacity = DragAdornerOpacity };

            dragAdorner = new DragAdorner(
                draggedItem,
                draggedItem.RenderSize,
                visualBrush);

            // The adorner goes into VisualLayer's adorner layer, not the element's own layer.
            AdornerLayer.GetAdornerLayer(VisualLayer).Add(dragAdorner);
        }

        private void UpdateDragAdornerPosition()
        {
            if (dragAdorner is not null)
            {
                var cursorPosition = CursorPositionRetriever.GetCursorPosition();

                // Example: a start at (100,100) and a cursor at (250,160) give (150,60) pixels,
                // which becomes (100,40) DIP at 144 dpi.
                double x = cursorPosition.X - startPoint.X;
                double y = cursorPosition.Y - startPoint.Y;

                PixelToDipHelper.TransformPixelToDip(x, y, out var dipX, out var dipY);

                dragAdorner.SetOffsets(dipX, dipY);
            }
        }

        private void RemoveDragAdorner()
        {
            if (dragAdorner is not null)
            {
                AdornerLayer.GetAdornerLayer(VisualLayer).Remove(dragAdorner);
                // Clearing the field lets the next drag create a fresh adorner.
                dragAdorner = null;
            }
        }
    }
}
