namespace CameraCompanion.Common.UI.DragDrop
{
    /// <summary>
    /// The drag parameters. Contains information about a drag event.
    /// </summary>
    public class DragParameters
    {
        /// <summary>
        /// Constructs a new instance of the <see cref="DragParameters"/> class.
        /// </summary>
        /// <param name="dragItem">The item being dragged.</param>
        /// <param name="isStarting">True if the drag is starting, false if it has ended.</param>
        public DragParameters(object dragItem, bool isStarting)
        {
            // DragAndDropBehavior sends one instance with isStarting true before the drag loop
            // starts and one with false after it returns. Both carry the same DataContext.
            DragItem = dragItem;
            IsStarting = isStarting;
        }

        /// <summary>
        /// Gets the item being dragged.
        /// </summary>
        public object DragItem { get; }

        /// <summary>
        /// Gets a value indicating whether the drag operation is starting or ending.
        /// </summary>
        public bool IsStarting { get; }
    }
}
