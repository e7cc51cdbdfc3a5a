/*
 * Closes a shown element when the mouse is pressed anywhere else in its window, and lets buttons
 * toggle elements by group name. When a button that has this behavior is clicked, it raises a
 * static Show event carrying its Group. Each loaded behavior on a non-button element has
 * subscribed to that event, and it flips its element's IsShown when the group matches ordinally.
 * Non-button instances also watch their window's PreviewMouseDown and set IsShown to false when
 * the press lands outside them and not on an element marked IsSource.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.EventList
{
    public class ClickOutsideBehavior : BehaviorBase<FrameworkElement>
    {
        /// <summary>
        /// IsShown is read and written on the associated element through its GetValue and SetValue,
        /// not on the behavior itself.
        /// </summary>
        public static readonly DependencyProperty IsShownProperty = DependencyProperty.Register("IsShown", typeof(bool), typeof(ClickOutsideBehavior), new PropertyMetadata(false));
        public static readonly DependencyProperty GroupProperty = DependencyProperty.Register(nameof(Group), typeof(string), typeof(ClickOutsideBehavior), new PropertyMetadata(default(string)));
        /// <summary>
        /// Set to true on an element whose presses must not close the element; without it, pressing
        /// the toggle button would set IsShown to false in PreviewMouseDown, and the Click that
        /// follows would toggle it straight back to true.
        /// </summary>
        public static readonly DependencyProperty IsSourceProperty =
            DependencyProperty.RegisterAttached("IsSource", typeof(bool), typeof(ClickOutsideBehavior), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Window found on Loaded; it holds the PreviewMouseDown subscription that Uninitialize
        /// removes.
        /// </summary>
        private Window window;

        public string Group
        {
            get => (string)GetValue(GroupProperty);
            set => SetValue(GroupProperty, value);
        }

        public static bool GetIsShown(DependencyObject instance)
        {
            return (bool)instance.GetValue(IsShownProperty);
        }

        public static void SetIsShown(DependencyObject instance, bool value)
        {
            instance.SetValue(IsShownProperty, value);
        }

        public static bool GetIsSource(UIElement element)
        {
            return (bool)element.GetValue(IsSourceProperty);
        }

        public static void SetIsSource(UIElement element, bool value)
        {
            element.SetValue(IsSourceProperty, value);
        }

        protected override void Initialize()
        {
            base.Initialize();

            if (AssociatedObject is ButtonBase button)
            {
                button.Click += Button_Click;
            }
            else
            {
                // Subscribing waits for Loaded because the hosting window can only be found once
                // the element is inside a window's tree.
                AssociatedObject.Loaded += AssociatedObject_Loaded;
            }
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();

            if (AssociatedObject is ButtonBase button)
            {
                button.Click -= Button_Click;
            }
            else
            {
                window.PreviewMouseDown -= ParentWindow_PreviewMouseDown;
                ShowRequestHandler.Show -= HandleMouseDownShow;
            }
        }

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribes first so that any later Loaded event does not subscribe to the window
            // and the Show event a second time.
            AssociatedObject.Loaded -= AssociatedObject_Loaded;
            window = GetWindow(AssociatedObject);
            window.PreviewMouseDown += ParentWindow_PreviewMouseDown;
            ShowRequestHandler.Show += HandleMouseDownShow;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Marks the click handled so it routes no further up the tree.
            e.Handled = true;
            ShowRequestHandler.OnShow(sender, Group);
        }

        private void HandleMouseDownShow(object sender, string group)
        {
            if (Group.Equals(group, StringComparison.Ordinal))
            {
                bool isShown = (bool)AssociatedObject.GetValue(IsShownProperty);
                AssociatedObject.SetValue(IsShownProperty, !isShown);
            }
        }

        private void ParentWindow_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            bool isSource = e.Source is DependencyObject source && (bool)source.GetValue(IsSourceProperty);
            bool isShown = (bool)AssociatedObject.GetValue(IsShownProperty);
            // A press inside the element (IsMouseOver) leaves it open, and only an element that is
            // shown gets closed.
            if (isShown && !AssociatedObject.IsMouseOver && !isSource)
            {
                AssociatedObject.SetValue(IsShownProperty, false);
            }
        }

        /// <summary>
        /// Finds the Window that hosts the element; an element not inside a Window ends in a null
        /// reference.
        /// </summary>
        private static Window GetWindow(FrameworkElement element)
        {
            if (element is Window window)
            {
                return window;
            }

            return Window.GetWindow(element);
        }

        private static class ShowRequestHandler
        {
            public static event EventHandler<string> Show;

            public static void OnShow(object sender, string group)
            {
                Show?.Invoke(sender, group);
            }
        }
    }
}
