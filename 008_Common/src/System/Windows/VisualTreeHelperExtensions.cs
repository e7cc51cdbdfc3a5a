using System.Windows.Media;

namespace System.Windows
{
    /// <summary>
    /// Helpers for walking the WPF visual tree from an element up to its ancestors or down to its
    /// descendants.
    /// </summary>
    public static class VisualTreeHelperExtensions
    {
        /// <summary>
        /// This method search up the visual tree for an element of the specific type, 
        /// it stops and returns null as soon as the roots are reached.
        /// </summary>
        /// <typeparam name="T">The element type to search for in the visual tree hierarchy.</typeparam>
        /// <param name="source">The (FrameworkElement etc) element for which to search.</param>
        /// <returns>An instance of a (FrameworkElement etc) element of the provided type or null if no 
        /// element of that type could be found in the visual tree hierarchy.</returns>
        public static T TryFindParent<T>(this DependencyObject source) where T : DependencyObject
        {
            // get parent item
            var parentElement = VisualTreeHelper.GetParent(source);
            // we've reached the end of the tree
            if (parentElement == null) return null;
            // check if the parent matches the type we're looking for
            return parentElement as T ?? TryFindParent<T>(parentElement);
        }

        /// <summary>
        /// Finds a window to act as owner. It tries the element itself, then its hosting window,
        /// then the main window. It returns null when none exists, such as when there is no
        /// Application.
        /// </summary>
        public static Window TryFindWindowOwner(this DependencyObject sender)
        {
            // Always check the sender first to see if it's a Window
            Window parentWindow = sender as Window;

            // Checked first because Window.GetWindow on a Window would not be needed, and the
            // element may not be in a tree yet.
            if (parentWindow != null)
                return parentWindow;

            // Check if there is a Window in the current visual tree path
            parentWindow = Window.GetWindow(sender);

            if (parentWindow != null)
                return parentWindow;

            // Otherwise, return the application's main window (in case there is one)
            return Application.Current?.MainWindow;
        }

        /// <summary>
        /// This method searches down the visual tree for a named child element that has
        /// the specified type(or null if there isn't any child of the specifed type), this method stops
        /// as soon as the first match is found.
        /// WARNING: The method searches with a depth-first strategy, so it might return the first match of a different
        /// name, even though there is another element with the specified name.
        /// </summary>
        /// <typeparam name="T">The type of child to search for.</typeparam>
        /// <param name="parent">The parent for which to search.</param>
        /// <param name="childName">The name of the child element to search for,
        /// or null to match the first element of the specified type</param>
        /// <returns>The child element with the specified name and type,
        /// or null if no such element is found</returns>
        public static T TryFindChild<T>(this DependencyObject parent, string childName = null) where T : DependencyObject
        {
            // confirm parent is valid. 
            if (parent == null)
                return null;

            // Stays null when no child matches, and that null is what the caller receives.
            T foundChild = null;

            // Counts only visual children. Logical-only content, such as items not yet generated,
            // is not searched.
            var childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (var i = 0; i < childrenCount; i++)
            {
                // An element of type T whose name does not match is not returned, but its own
                // children are still searched.
                var child = VisualTreeHelper.GetChild(parent, i);
                // If the child is not of the request child type child
                if (!(child is T childType))
                {
                    // recursively drill down the tree
                    foundChild = TryFindChild<T>(child, childName);

                    // If the child is found, break so we do not overwrite the found child. 
                    if (foundChild != null)
                        break;
                }
                else if (!string.IsNullOrEmpty(childName))
                {
                    // If the child's name is set for search
                    if (!(child is FrameworkElement frameworkElement) || frameworkElement.Name != childName)
                    {
                        // not the child; search its subtree, then move to the next namesake
                        foundChild = TryFindChild<T>(child, childName);
                        if (foundChild != null)
                            break;
                        continue;
                    }
                    // if the child's name is of the request name
                    foundChild = (T)child;
                    // Stops at the first name match so a later sibling cannot replace it.
                    break;
                }
                else
                {
                    // child element found.
                    foundChild = (T)child;
                    // With no name given, the first T found in depth-first order wins.
                    break;
                }
            }

            return foundChild;
        }
    }
}
