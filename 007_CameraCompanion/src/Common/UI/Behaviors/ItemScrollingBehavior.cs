/*
 * Scrolls a ScrollViewer inside a ListBox horizontally, item by item. Once the horizontal scroll
 * bar is visible, it wires two named RepeatButtons to commands that bring the next partly hidden
 * item on the left or right into view. Mouse wheel, stylus system gestures and touch manipulation
 * are also turned into horizontal scrolling. The ListBox and the buttons are looked up lazily and
 * cached in fields; ScrollLeft and ScrollRight rely on that cache, and Uninitialize clears both
 * the commands and the cache.
 */
using Telvonex.UI.Mvvm;
using Telvonex.Core.Threading;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace CameraCompanion.Common.UI.Behaviors;

/// <summary>
/// A ItemScrollingBehavior.
/// </summary>
internal class ItemScrollingBehavior : BehaviorBase<ScrollViewer>
{
    /// <summary>
    /// Attached properties that are read from the behavior instance itself, via
    /// GetLeftButtonName(this), to name the RepeatButtons searched for under the ScrollViewer.
    /// </summary>
    public static readonly DependencyProperty LeftButtonNameProperty = DependencyProperty.RegisterAttached(
    "LeftButtonName",
    typeof(string),
    typeof(ItemScrollingBehavior));

    public static readonly DependencyProperty RightButtonNameProperty = DependencyProperty.RegisterAttached(
    "RightButtonName",
    typeof(string),
    typeof(ItemScrollingBehavior));

    // The amount of pixels to scroll per arbitrary value of the scroll wheel used for scrolling horizontally.
    private const double WidthScaleFactor = 10d;

    // This constant was found empirically and it should be invariant.
    private const double SingleMouseWheelTickDelta = 120.0;

    /// <summary>
    /// Filled by ApplyScrollCommands, and set back to null by Uninitialize.
    /// </summary>
    private ListBox listBox;
    private RepeatButton leftButton;
    private RepeatButton rightButton;
    /// <summary>
    /// True once both button commands are set. It stops the commands from being reassigned on every
    /// scroll change and tells Uninitialize whether there is anything to clear.
    /// </summary>
    private bool scrollCommandsApplied;

    public static string GetLeftButtonName(DependencyObject target)
    {
        return (string)target.GetValue(LeftButtonNameProperty);
    }

    public static void SetLeftButtonName(DependencyObject target, string value)
    {
        target.SetValue(LeftButtonNameProperty, value);
    }

    public static string GetRightButtonName(DependencyObject target)
    {
        return (string)target.GetValue(RightButtonNameProperty);
    }

    public static void SetRightButtonName(DependencyObject target, string value)
    {
        target.SetValue(RightButtonNameProperty, value);
    }

    protected override void Initialize()
    {
        AssociatedObject.Loaded += ScrollViewerLoaded;
        AssociatedObject.ScrollChanged += ScrollViewerScrollChanged;
        AssociatedObject.PreviewMouseWheel += OnPreviewMouseWheel;
        AssociatedObject.StylusSystemGesture += OnStylusSystemGesture;
        AssociatedObject.ManipulationDelta += OnManipulationDelta;
    }

    protected override void Uninitialize()
    {
        AssociatedObject.Loaded -= ScrollViewerLoaded;
        AssociatedObject.ScrollChanged -= ScrollViewerScrollChanged;
        AssociatedObject.PreviewMouseWheel -= OnPreviewMouseWheel;
        AssociatedObject.StylusSystemGesture -= OnStylusSystemGesture;
        AssociatedObject.ManipulationDelta -= OnManipulationDelta;

        if (scrollCommandsApplied)
        {
            // ClearValue removes the locally set commands rather than assigning null, so any style
            // or template value for Command applies again.
            leftButton.ClearValue(ButtonBase.CommandProperty);
            rightButton.ClearValue(ButtonBase.CommandProperty);
            scrollCommandsApplied = false;
        }

        listBox = null;
        leftButton = null;
        rightButton = null;
    }

    private void ScrollViewerLoaded(object sender, RoutedEventArgs e)
    {
        // ApplyTemplate returns true only when it builds the template in this call. Otherwise the
        // ScrollChanged handler is left to apply the commands.
        if (AssociatedObject.ApplyTemplate() && AssociatedObject.ComputedHorizontalScrollBarVisibility == Visibility.Visible)
        {
            ApplyScrollCommands();
        }
    }

    private void ScrollViewerScrollChanged(object sender, ScrollChangedEventArgs e)
    {
        // Retried on every scroll change while the horizontal bar is visible, which also covers a
        // Loaded call that found nothing.
        if (AssociatedObject.ComputedHorizontalScrollBarVisibility == Visibility.Visible)
        {
            ApplyScrollCommands();
        }
    }

    private void ApplyScrollCommands()
    {
        if (scrollCommandsApplied)
        {
            return;
        }

        listBox = AssociatedObject.TryFindParent<ListBox>();

        var leftButtonName = GetLeftButtonName(this);
        leftButton = AssociatedObject.TryFindChild<RepeatButton>(leftButtonName);

        var rightButtonName = GetRightButtonName(this);
        rightButton = AssociatedObject.TryFindChild<RepeatButton>(rightButtonName);

        // Any failed lookup leaves the flag false, so the next ScrollChanged with a visible bar
        // tries again.
        if (listBox is null || leftButton is null || rightButton is null)
        {
            return;
        }

        leftButton.Command = new RelayCommand(ScrollLeft);
        rightButton.Command = new RelayCommand(ScrollRight);
        scrollCommandsApplied = true;
    }

    private void ScrollLeft()
    {
        // An empty list does nothing.
        if (listBox.HasItems)
        {
            var firstInvisibleElement = GetFirstInvisibleItem(listBox);
            if (firstInvisibleElement is not null)
            {
                firstInvisibleElement.BringIntoView();
            }
            else
            {
                // No partly hidden item on the left, so it snaps to the very start.
                AssociatedObject.ScrollToLeftEnd();
            }
        }
    }

    private void ScrollRight()
    {
        if (listBox.HasItems)
        {
            var lastInvisibleElement = GetLastInvisibleItem(listBox);
            if (lastInvisibleElement is not null)
            {
                lastInvisibleElement.BringIntoView();
            }
            else
            {
                AssociatedObject.ScrollToRightEnd();
            }
        }
    }

    /// <summary>
    /// Walks the items from the left, subtracting each width from the horizontal offset until the
    /// remaining hidden width falls below half the item's width. Example with 100 pixel items and
    /// offset 250: the remainder goes 150, 50, -50, so the third item (spanning 200 to 300) is
    /// returned. Below an offset of 1 pixel it returns null, and the caller scrolls to the left
    /// end.
    /// </summary>
    private FrameworkElement GetFirstInvisibleItem(ListBox listBoxParameter)
    {
        var remainingVisibleWidth = AssociatedObject.HorizontalOffset;
        foreach (var item in listBoxParameter.Items)
        {
            // Expects every item to have a generated ListBoxItem container with a measured width.
            var listBoxItem = (ListBoxItem)listBoxParameter.ItemContainerGenerator.ContainerFromItem(item);
            remainingVisibleWidth -= listBoxItem.ActualWidth;
            if (remainingVisibleWidth < (listBoxItem.ActualWidth / 2))
            {
                return AssociatedObject.HorizontalOffset < 1 ? null : listBoxItem;
            }
        }

        return null;
    }

    /// <summary>
    /// Accumulates each item's right edge relative to the viewport and returns the first item whose
    /// edge passes the viewport width by more than half the item's own width, so less than half of
    /// it is visible. Example with a 300 pixel viewport, offset 0 and 100 pixel items: the edges
    /// are 100, 200, 300 and 400, and only 400 exceeds 350, so the fourth item is returned. No
    /// match returns null, and the caller scrolls to the right end.
    /// </summary>
    private FrameworkElement GetLastInvisibleItem(ListBox listBoxParameter)
    {
        var remainingVisibleWidth = AssociatedObject.ViewportWidth;
        var lastItemStart = -AssociatedObject.HorizontalOffset;
        foreach (var item in listBoxParameter.Items)
        {
            var listBoxItem = (ListBoxItem)listBoxParameter.ItemContainerGenerator.ContainerFromItem(item);
            lastItemStart += listBoxItem.ActualWidth;
            if (lastItemStart > remainingVisibleWidth + (listBoxItem.ActualWidth / 2))
            {
                return listBoxItem;
            }
        }

        return null;
    }

    private static void OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
    {
        if (sender is ScrollViewer scrollViewer)
        {
            // Turns the wheel into horizontal movement: one 120 unit notch moves a tenth of the
            // viewport. For example, a 500 pixel viewport and a delta of 120 shift the view 50
            // pixels, and a positive delta moves right. Marking the event handled keeps it from
            // also scrolling vertically.
            var width = (scrollViewer.ViewportWidth / WidthScaleFactor) * (e.Delta / SingleMouseWheelTickDelta);
            scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset + width);
            e.Handled = true;
        }
    }

    private void OnStylusSystemGesture(object sender, StylusSystemGestureEventArgs e)
    {
        // The left button is tested first: a gesture at or left of its right edge scrolls left and
        // stops. Otherwise, any point at or right of the right button's left edge scrolls right.
        if (leftButton is not null)
        {
            if (e.GetPosition(leftButton).X <= leftButton.ActualWidth)
            {
                ScrollLeft();
                e.Handled = true;
                return;
            }
        }

        if (rightButton is not null)
        {
            if (e.GetPosition(rightButton).X >= 0)
            {
                ScrollRight();
                e.Handled = true;
            }
        }
    }

    private static void OnManipulationDelta(object sender, ManipulationDeltaEventArgs e)
    {
        if (sender is ScrollViewer scrollViewer)
        {
            // Subtracting the translation moves the content with the finger: dragging 30 pixels to
            // the right lowers the offset by 30.
            scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset - e.DeltaManipulation.Translation.X);
        }
    }
}
