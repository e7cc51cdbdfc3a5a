/*
 * Lets a camera item be dragged onto another SD card slot to reassign it. Pressing the left button
 * on an SDCardCameraControl records the cursor position and starts a blocking WPF drag of the
 * control's data context. When the drag enters the source element, a half-transparent copy of it
 * is shown as an adorner, and GiveFeedback moves that copy with the cursor. Each target sets
 * IsInsertionAllowed to show whether a drop is allowed, and a drop asks the target slot to take
 * the dragged camera. The adorner is removed once DoDragDrop returns.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

using System;

using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;

using CameraCompanion.Common.UI.DragDrop;

namespace CameraCompanion.Devices.Storage.Private.Configuration.SDCard
{
    internal class DragAndDropBehavior : BehaviorBase<FrameworkElement>
    {
		private const double DragAdornerOpacity = 0.5;

		/// <summary>
		/// Registered under the same name as the CLR wrapper below, so bindings can use
		/// IsInsertionAllowed.
		/// </summary>
		public static readonly DependencyProperty InsertionAllowedProperty =
			DependencyProperty.Register("IsInsertionAllowed", typeof(Boolean), typeof(DragAndDropBehavior));

		/// <summary>
		/// Only data of this type is accepted; other drag data gets DragDropEffects.None on enter
		/// and is ignored on drop.
		/// </summary>
		private static readonly Type DraggedDataType = typeof (SDCardCameraViewModel);

		private Point startPoint;
		private DragAdorner dragAdorner;
        
		public bool IsInsertionAllowed
		{
			get { return (bool)GetValue(InsertionAllowedProperty); }
			set { SetValue(InsertionAllowedProperty, value); }
		}

		protected override void Initialize()
		{
			base.Initialize();
			// These handlers stay attached until Uninitialize removes the same set.
			AssociatedObject.AllowDrop = true;
			AssociatedObject.MouseLeftButtonDown += HandleMouseLeftButtonDown;
			AssociatedObject.DragEnter += HandleDragEnter;
			AssociatedObject.DragOver += HandleDragOver;
			AssociatedObject.DragLeave += HandleDragLeave;
			AssociatedObject.Drop += HandleDrop;
            AssociatedObject.GiveFeedback += HandleGiveFeedback;
        }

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

		private void HandleMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
			startPoint = CursorPositionRetriever.GetCursorPosition();

			var container = sender as SDCardCameraControl;
			if (container != null)
			{
				try
				{
					// DoDragDrop blocks until the drag ends, so the adorner is removed below only
					// after a drop or a cancel.
					DragDrop.DoDragDrop(container, container.DataContext, DragDropEffects.Move);
				}
				catch (Exception exception) when (exception.IsNotFatal())
				{
					Log.Warn($"Error occured while dragging item. {exception}");
				}

				RemoveDragAdorner();
			}
		}

		private void HandleDragEnter(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(DraggedDataType))
			{
				var draggedData = e.Data.GetData(DraggedDataType);
				
				// The dragged data equals this element's own data context when the drag enters its
				// source element. The adorner is created only once, because dragAdorner stays set
				// until it is removed.
				if (draggedData.Equals(AssociatedObject.DataContext) && dragAdorner == null)
				{
					CreateDragAdorner((UIElement)sender);
				}
				else
				{
					UpdateInsertionVisibility(e, draggedData);
				}
			}
			else
			{
				e.Effects = DragDropEffects.None;
			}
			e.Handled = true;
		}

		private void UpdateInsertionVisibility(DragEventArgs e, object draggedData)
		{
			IsInsertionAllowed = UsesDifferentSDCardSlots(draggedData, AssociatedObject.DataContext);
			e.Effects = IsInsertionAllowed ? DragDropEffects.Move : DragDropEffects.None;
		}

		private static bool UsesDifferentSDCardSlots(object draggedData, object targetData)
		{
			var cameraOnSourceSlot = draggedData as ISDCardSlot;
			if (cameraOnSourceSlot != null)
			{
				var cameraOnTargetSlot = targetData as ISDCardSlot;
				if (cameraOnTargetSlot != null)
				{
					// Insertion is allowed only between different disks; if either side is not an
					// ISDCardSlot the result is false.
					return cameraOnSourceSlot.DiskId != cameraOnTargetSlot.DiskId;
				}
			}
			return false;
		}

		private void HandleDragOver(object sender, DragEventArgs e)
		{
			e.Effects = DragDropEffects.Move;
			e.Handled = true;
		}

		private void HandleDragLeave(object sender, DragEventArgs e)
		{
			IsInsertionAllowed = false;
			e.Effects = DragDropEffects.None;
			e.Handled = true;
		}

		private void HandleDrop(object sender, DragEventArgs e)
		{
			if (!e.Data.GetDataPresent(DraggedDataType))
				return;

			var cameraOnSourceSlot = e.Data.GetData(DraggedDataType) as SDCardCameraViewModel;
			if (cameraOnSourceSlot == null)
				return;

			var targetSDCardSlot = AssociatedObject.DataContext as ISDCardSlot;
			// Does nothing when the target's data context is not an ISDCardSlot.
			targetSDCardSlot?.AssociateCamera(cameraOnSourceSlot.CameraId);
		}

		private void HandleGiveFeedback(object sender, GiveFeedbackEventArgs e)
		{
			UpdateDragAdornerPosition();
			e.Handled = true;
		}

		private void CreateDragAdorner(UIElement draggedItem)
		{
			VisualBrush brush = new VisualBrush(draggedItem);
			brush.Opacity = DragAdornerOpacity;
			
            dragAdorner = new DragAdorner(draggedItem, draggedItem.RenderSize, brush);    
			AdornerLayer.GetAdornerLayer(draggedItem).Add(dragAdorner);
		}
	    
		private void UpdateDragAdornerPosition()
		{
			if (dragAdorner == null)
				return;

			var current = CursorPositionRetriever.GetCursorPosition();			
			// Offsets are measured from where the button was pressed: a start of (100, 50) and a
			// cursor at (130, 40) give (30, -10).
			dragAdorner.SetOffsets(current.X - startPoint.X, current.Y - startPoint.Y);
		}

		private void RemoveDragAdorner()
		{
			if (dragAdorner == null)
				return;

			// The ?. skips removal when no adorner layer is found. The field is cleared either
			// way, so the next drag can create a new adorner.
			AdornerLayer.GetAdornerLayer(AssociatedObject)?.Remove(dragAdorner);
			dragAdorner = null;
		}
    }
}
