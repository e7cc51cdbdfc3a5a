/*
 * Lets the user reorder a ListBox's items by dragging them with the mouse, and hands a reordered
 * copy of the item list to a bound command instead of changing the ListBox itself. A left-button
 * press on an item records the pointer position and the item's data context. Once the pointer
 * moves past the system drag distance, a WPF drag-and-drop operation starts that carries the data
 * under a private format name. While the drag is over the list, the enter and over handlers work
 * out the insertion index and draw a translucent copy of the dragged item plus a line marking the
 * drop position. The drop handler moves the item within a copied list and executes
 * ItemDroppedCommand with it, so the handlers rely on the press, move, enter/over and drop order
 * of one drag and on the fields they share.
 */
namespace CameraCompanion.Configuration.Private.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using System.Windows.Input;
    using Telvonex.Core;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Components.Controls;
    using CameraCompanion.Common.UI.DragDrop;

    /// <summary>
    /// Behavior that lets the user drag and order items.
    /// </summary>
    internal class SortByDragAndDropBehavior : BehaviorBase<ListBox>
    {
        /// <summary>
        /// First response is sent from <see cref="PreviewMouseLeftButtonDown(object, MouseButtonEventArgs)"/> and we want
        /// to exclude dragging when users want to modify textboxes in the <see cref="ListBox"/>.
        /// </summary>
        private const string TextBoxViewTypeName = "System.Windows.Controls.TextBoxView";
        /// <summary>
        /// Opacity of the brush that paints the dragged copy, so the items beneath stay visible.
        /// </summary>
        private const double DragAdornerOpacity = 0.5;

        /// <summary>
        /// Pointer position at the press, in window coordinates; both the drag threshold and the
        /// drag adorner's vertical position are measured from it.
        /// </summary>
        private Point initialMousePosition;
        private Vector initialMouseOffset;
        /// <summary>
        /// Data context of the pressed item. A non-null value means a drag may start on the next
        /// move; it is cleared on button up and after each drag.
        /// </summary>
        private object draggedData;
        private InsertionAdorner insertionAdorner;
        private Window topWindow;
        private ListBoxItem draggedListItem;
        private ListBoxItem targetListItem;
        /// <summary>
        /// Index before which the item will be inserted. It can equal Items.Count, meaning the end,
        /// and it keeps its last value between DecideDropTarget calls.
        /// </summary>
        private int insertionIndex;
        private bool isInFirstHalf;
        private DragAdorner dragAdorner;
        /// <summary>
        /// Name under which the dragged data is packed and later read back; the drag handlers draw
        /// adorners and reorder only when the data carries this format.
        /// </summary>
        private readonly DataFormat format = DataFormats.GetDataFormat("DragDropItemsControl");

        /// <summary>
        /// The Dependency Property used to keep track of the item dropped command.
        /// </summary>
        public static readonly DependencyProperty ItemDroppedCommandProperty =
            DependencyProperty.Register("ItemDroppedCommand",
                                        typeof(ICommand),
                                        typeof(SortByDragAndDropBehavior),
                                        new PropertyMetadata(null));

        /// <summary>
        /// This is the command used when an item is dropped
        /// </summary>
        public ICommand ItemDroppedCommand
        {
            get { return (ICommand)GetValue(ItemDroppedCommandProperty); }
            set { SetValue(ItemDroppedCommandProperty, value); }
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        protected override void Initialize()
        {
            // AllowDrop must be true for the list to receive the drag events below; the preview
            // (tunnelling) events reach the list before its child elements.
            AssociatedObject.AllowDrop = true;
            AssociatedObject.PreviewMouseLeftButtonDown += PreviewMouseLeftButtonDown;
            AssociatedObject.PreviewMouseMove += PreviewMouseMove;
            AssociatedObject.PreviewMouseLeftButtonUp += PreviewMouseLeftButtonUp;
            AssociatedObject.PreviewDragEnter += PreviewDragEnter;
            AssociatedObject.PreviewDragOver += PreviewDragOver;
            AssociatedObject.PreviewDragLeave += PreviewDragLeave;
            AssociatedObject.PreviewDrop += PreviewDrop;
        }

        /// <summary>
        /// Uninitializes this instance.
        /// </summary>
        protected override void Uninitialize()
        {
            AssociatedObject.AllowDrop = false;
            AssociatedObject.PreviewMouseLeftButtonDown -= PreviewMouseLeftButtonDown;
            AssociatedObject.PreviewMouseMove -= PreviewMouseMove;
            AssociatedObject.PreviewMouseLeftButtonUp -= PreviewMouseLeftButtonUp;
            AssociatedObject.PreviewDrop -= PreviewDrop;
            AssociatedObject.PreviewDragEnter -= PreviewDragEnter;
            AssociatedObject.PreviewDragOver -= PreviewDragOver;
            AssociatedObject.PreviewDragLeave -= PreviewDragLeave;
        }
        
        /// <summary>
        /// Set properties that are used to check if the mouse has moved
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The <see cref="MouseButtonEventArgs"/> instance containing the event data.
        /// </param>
        private void PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Change from the original behavior.
            // For example using textboxes inside the ListView and using drag and drop would result
            // in double clicks and text wouldn't be selected but instead dragged.
            if (e.ClickCount != 1)
            {
                return;
            }

            // All pointer positions are taken relative to the containing window, so they stay
            // comparable while the pointer crosses child elements.
            topWindow = Window.GetWindow(AssociatedObject);
            initialMousePosition = e.GetPosition(topWindow);

            // Presses on a text box's text area or inside a ToggleSwitch return before draggedData
            // is set, so no drag begins and the control keeps the click.
            if (!(e.OriginalSource is Visual visual) || ShouldExclude(visual))
            {
                return;
            }

            // ContainerFromElement walks up from the pressed element to its ListBoxItem; a press
            // on empty space gives null, and no drag can start.
            draggedListItem = AssociatedObject.ContainerFromElement(visual) as ListBoxItem;
            if (draggedListItem != null)
            {
                draggedData = draggedListItem.DataContext;
            }
        }

        private static bool ShouldExclude(DependencyObject visual)
        {
            // The type is matched by its full name with an ordinal string comparison, not by a
            // type reference.
            if (visual.GetType().FullName.Equals(TextBoxViewTypeName, StringComparison.Ordinal))
            {
                return true;
            }

            return VisualTreeHelperExtensions.TryFindParent<ToggleSwitch>(visual) != null;
        }

        /// <summary>
        /// Executes drag and drop if the mouse has been dragged enough
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The <see cref="MouseEventArgs"/> instance containing the event data.
        /// </param>
        private void PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // No item was pressed, or the drag already ended.
            if (draggedData == null)
            {
                return;
            }
            
            if (IsMovementBigEnough(initialMousePosition, e.GetPosition(topWindow)))
            {
                // Offset of the press from the list's top-left corner in window coordinates.
                // CreateOrUpdateDraggedAdorner adds it back, so the copy's top follows the pointer
                // in list coordinates.
                initialMouseOffset = initialMousePosition - AssociatedObject.TranslatePoint(new Point(0, 0), topWindow);
                var dataObj = new DataObject(format.Name, draggedData);

                try
                {
                    // DoDragDrop blocks until the item is dropped or the drag is cancelled, so the
                    // cleanup below runs once per drag whatever the outcome. Only Move is offered
                    // as an effect.
                    DragDrop.DoDragDrop(sender as DependencyObject, dataObj, DragDropEffects.Move);
                }
                catch (Exception exception) when (exception.IsNotFatal())
                {
                    Log.Warn($"Error occured while dragging item. {exception}");
                }

                RemoveDraggedAdorner();
                draggedData = null;
            }
        }

        private void PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing the button before the pointer moves far enough cancels the pending drag.
            draggedData = null;
        }
        
        private void PreviewDragEnter(object sender, DragEventArgs e)
        {
            // GetData yields the item only when it was packed under this behavior's format; other
            // drags still update the target but draw nothing.
            var dragDropItemsControlData = e.Data.GetData(format.Name);
            
            // Decided first, because CreateInsertionAdorner reads targetListItem and
            // isInFirstHalf.
            DecideDropTarget(e);

            if (dragDropItemsControlData != null)
            {
                CreateOrUpdateDraggedAdorner(e.GetPosition(topWindow));
                CreateInsertionAdorner();
            }

            if (dragAdorner != null)
            {
                // Shows the drag adorner again if PreviewDragLeave hid it.
                dragAdorner.Visibility = Visibility.Visible;
            }

            // Marking the preview event handled keeps the list's children and bubbling handlers
            // from processing it.
            e.Handled = true;
        }

        private void PreviewDragOver(object sender, DragEventArgs e)
        {
            var dragDropItemsControlData = e.Data.GetData(format.Name);
            
            DecideDropTarget(e);

            if (dragDropItemsControlData != null)
            {
                CreateOrUpdateDraggedAdorner(e.GetPosition(topWindow));
                // The insertion adorner made on enter stays attached to its item; only its above
                // or below side is refreshed here.
                UpdateInsertionAdornerPosition();
            }

            e.Handled = true;
        }

        private void PreviewDragLeave(object sender, DragEventArgs e)
        {
            var dragDropItemsControlData = e.Data.GetData(format.Name);
            
            if (dragDropItemsControlData != null)
            {
                RemoveInsertionAdorner();
            }

            if (dragAdorner != null)
            {
                // Hidden rather than removed, so a later enter can show the same adorner again.
                dragAdorner.Visibility = Visibility.Hidden;
            }

            e.Handled = true;
        }
        
        private void PreviewDrop(object sender, DragEventArgs e)
        {
            var dragDropItemsControlData = e.Data.GetData(format.Name);
            var index = -1;
            var removedItem = false;

            if (dragDropItemsControlData != null)
            {
                // A copy of the items is reordered, not the ListBox itself; the command receives
                // the new order.
                var itemList = AssociatedObject.Items.Cast<object>().ToList();

                // Without Move in the effects, index stays -1 and nothing is removed, so the list
                // passed on keeps its order.
                if ((e.Effects.HasFlag(DragDropEffects.Move)))
                {
                    index = itemList.IndexOf(dragDropItemsControlData);
                    removedItem = itemList.Remove(dragDropItemsControlData);
                }

                // Removing the item shifts every later index down by one. Example: for [A,B,C,D],
                // dropping A on the lower half of C gives insertionIndex 3; after A is removed it
                // becomes 2, giving [B,C,A,D].
                if (index != -1)
                {
                    if (index < insertionIndex)
                    {
                        insertionIndex--;
                    }
                }

                Log.Info("ControlEvent- User is reordering cameras. " +
                                   "Moved camera at position {0} to position {1}", index, insertionIndex);

                if (removedItem)
                {
                    itemList.Insert(insertionIndex, dragDropItemsControlData);
                }

                RemoveDraggedAdorner();
                RemoveInsertionAdorner();

                // CanExecute and Execute receive the same list.
                if (ItemDroppedCommand.CanExecute(itemList))
                {
                    ItemDroppedCommand.Execute(itemList);
                }
            }

            e.Handled = true;
        }

        private void DecideDropTarget(DragEventArgs e)
        {
            var listViewCount = AssociatedObject.Items.Count;

            // With no items, there is no container to mark, and the insertion index is reset to 0.
            if (listViewCount > 0)
            {
                targetListItem = AssociatedObject.ContainerFromElement(e.OriginalSource as DependencyObject) as ListBoxItem;

                // Upper half inserts before the item, lower half after it. For example, on the
                // lower half of the item at index 1, insertionIndex becomes 2.
                if (targetListItem != null)
                {
                    var point = e.GetPosition(targetListItem);
                    insertionIndex = AssociatedObject.ItemContainerGenerator.IndexFromContainer(targetListItem);
                    isInFirstHalf = IsInFirstHalf(targetListItem, point);

                    if (!isInFirstHalf)
                    {
                        insertionIndex++;
                    }
                }
                else
                {
                    // Over no item, such as the space below the last one, the previous index
                    // decides: 0 keeps the marker above the first item, and any other value moves
                    // it after the last item with index Count.
                    if (insertionIndex == 0)
                    {
                        targetListItem = AssociatedObject.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem;
                        isInFirstHalf = true;
                    }
                    else
                    {
                        targetListItem = AssociatedObject.ItemContainerGenerator.ContainerFromIndex(listViewCount - 1) as ListBoxItem;
                        isInFirstHalf = false;
                        insertionIndex = listViewCount;
                    }
                }
            }
            else
            {
                targetListItem = null;
                insertionIndex = 0;
            }
        }

        private void CreateOrUpdateDraggedAdorner(Point currentPosition)
        {
            // Built once per drag from the dragged item's rendered appearance and its size; later
            // calls only move it.
            if (dragAdorner == null)
            {
                var adornerLayer = AdornerLayer.GetAdornerLayer(AssociatedObject);
                var visualBrush = new VisualBrush(draggedListItem)
                {
                    Opacity = DragAdornerOpacity
                };

                dragAdorner = new DragAdorner(AssociatedObject, draggedListItem.RenderSize, visualBrush);
                adornerLayer.Add(dragAdorner);
            }

            // The left edge stays aligned with the dragged item, while top works out to the
            // pointer's Y in list coordinates. Example: with the list at window Y 100 and the
            // pointer at window Y 250, top is 150.
            var left = draggedListItem.TranslatePoint(new Point(0, 0), AssociatedObject).X;
            var top = currentPosition.Y - initialMousePosition.Y + initialMouseOffset.Y;
            dragAdorner.SetOffsets(left, top);
        }
        private void CreateInsertionAdorner()
        {
            if (targetListItem != null)
            {
                insertionAdorner = new InsertionAdorner(isInFirstHalf, targetListItem);
                // The line is drawn in the adorner layer of the target item, on the side chosen by
                // isInFirstHalf.
                AdornerLayer.GetAdornerLayer(targetListItem).Add(insertionAdorner);
            }
        }
        private void UpdateInsertionAdornerPosition()
        {
            if (insertionAdorner != null)
            {
                insertionAdorner.IsDrawnAboveItem = isInFirstHalf;
                insertionAdorner.InvalidateVisual();
            }
        }

        private void RemoveInsertionAdorner()
        {
            // Removed from the layer of the current target item, and the field is cleared only if
            // that layer exists.
            if (insertionAdorner != null && targetListItem != null)
            {
                var layer = AdornerLayer.GetAdornerLayer(targetListItem);

                if (layer != null)
                {
                    layer.Remove(insertionAdorner);
                    insertionAdorner = null;
                }
            }
        }

        private void RemoveDraggedAdorner()
        {
            if (dragAdorner != null)
            {
                var layer = AdornerLayer.GetAdornerLayer(AssociatedObject);
                // The adorner layer can be null, for example once the list has left the visual
                // tree.
                layer?.Remove(dragAdorner);
                dragAdorner = null;
            }
        }

        private static bool IsInFirstHalf(ListBoxItem listItem, Point mousePoint)
        {
            // Example: for an item 40 high, Y 19 is in the first half and Y 20 is not.
            return mousePoint.Y < listItem.ActualHeight / 2;
        }

        private static bool IsMovementBigEnough(Point initialMousePoint, Point mousePoint)
        {
            // The system drag distances, so the threshold matches the user's drag settings.
            var horizontal = SystemParameters.MinimumHorizontalDragDistance;
            var vertical = SystemParameters.MinimumVerticalDragDistance;
            // Either telvonex reaching its own threshold is enough to start a drag.
            return Math.Abs(mousePoint.X - initialMousePoint.X) >= horizontal ||
                   Math.Abs(mousePoint.Y - initialMousePoint.Y) >= vertical;
        }

        /// <summary>
        /// Draws a horizontal line across the top or bottom edge of a list item, with a filled
        /// triangle at each end pointing inwards, to mark where the dragged item will land.
        /// </summary>
        private class InsertionAdorner : Adorner
        {
            private readonly Pen pen;
            private readonly PathGeometry triangle;
            
            public InsertionAdorner(bool isInFirstHalf, UIElement adornedElement)
                : base(adornedElement)
            {
                IsDrawnAboveItem = isInFirstHalf;
                // Without hit testing, the adorner does not catch the pointer, so drag events keep
                // reaching the list items beneath it.
                IsHitTestVisible = false;

                // Frozen pens and geometries cannot be changed afterwards, which lets WPF share
                // them across renders.
                pen = new Pen { Brush = new SolidColorBrush(Colors.Black), Thickness = 2 };
                pen.Freeze();

                var arrowSide1 = new LineSegment(new Point(0, -5), false);
                arrowSide1.Freeze();

                var arrowSide2 = new LineSegment(new Point(0, 5), false);
                arrowSide2.Freeze();

                // A triangle with its tip at (5, 0) and its base on the Y telvonex from -5 to 5;
                // unstroked segments leave only the fill.
                var pathFigure = new PathFigure { StartPoint = new Point(5, 0) };
                pathFigure.Segments.Add(arrowSide1);
                pathFigure.Segments.Add(arrowSide2);

                pathFigure.Freeze();

                triangle = new PathGeometry();
                triangle.Figures.Add(pathFigure);
                triangle.Freeze();
            }

            /// <summary>
            /// Set from outside; the adorner must then be invalidated to redraw.
            /// </summary>
            public bool IsDrawnAboveItem { private get; set; }

            protected override void OnRender(DrawingContext drawingContext)
            {
                CalculateStartAndEndPoint(out var startPoint, out var endPoint);
                drawingContext.DrawLine(pen, startPoint, endPoint);
                DrawTriangle(drawingContext, startPoint, 0);
                // Rotating by 180 degrees turns the right-hand triangle so its tip points back
                // into the item.
                DrawTriangle(drawingContext, endPoint, 180);
            }

            private void DrawTriangle(DrawingContext drawingContext, Point origin, double angle)
            {
                // The translation is pushed first, so the rotation turns the triangle about the
                // line's end point; the two Pops undo both transforms.
                drawingContext.PushTransform(new TranslateTransform(origin.X, origin.Y));
                drawingContext.PushTransform(new RotateTransform(angle));
                drawingContext.DrawGeometry(pen.Brush, null, triangle);
                drawingContext.Pop();
                drawingContext.Pop();
            }

            private void CalculateStartAndEndPoint(out Point startPoint, out Point endPoint)
            {
                startPoint = new Point();
                endPoint = new Point();

                var width = AdornedElement.RenderSize.Width;
                var height = AdornedElement.RenderSize.Height;

                // The line spans the item's full width, along Y 0 when drawn above it and along Y
                // height when drawn below. Example: width 200 and height 30 below gives (0,30) to
                // (200,30).
                endPoint.X = width;

                if (!IsDrawnAboveItem)
                {
                    startPoint.Y = height;
                    endPoint.Y = height;
                }
            }
        }
    }
}
