namespace CameraCompanion.Common.UI.DragDrop
{
    /// <summary>
    /// Parameter for drag and drop commands.
    /// </summary>
    public class DragAndDropParameter
    {
        /// <summary>
        /// Constructs a new instance of the <see cref="DragAndDropParameter"/> class.
        /// </summary>
        /// <param name="droppedItem">Item being dropped.</param>
        /// <param name="droppedOn">Item that <paramref name="droppedItem"/> was dropped on.</param>
        public DragAndDropParameter(object droppedItem, object droppedOn)
        {
            // Neither value is checked. DragAndDropBehavior passes the dragged data and its own
            // DataContext as the drop target.
            DroppedItem = droppedItem;
            DroppedOn = droppedOn;
        }

        /// <summary>
        /// Gets the dropped item.
        /// </summary>
        public object DroppedItem { get; }

        /// <summary>
        /// Gets the item that <see cref="DroppedItem"/> was dropped on.
        /// </summary>
        public object DroppedOn { get; }
    }
}
