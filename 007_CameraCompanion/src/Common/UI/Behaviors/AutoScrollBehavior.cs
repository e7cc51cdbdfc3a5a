/*
 * Keeps a ScrollViewer pinned to its bottom as content grows. The behavior listens to
 * ScrollChanged on its ScrollViewer and jumps to the end whenever the extent height has increased
 * and the attached IsAutoScrolling flag on that ScrollViewer is true.
 */
using Telvonex.UI.Mvvm;

using System.Windows;
using System.Windows.Controls;

namespace CameraCompanion.Common.UI.Behaviors;

internal class AutoScrollBehavior : BehaviorBase<ScrollViewer>
{
    /// <summary>
    /// Attached flag, false by default. It is read from the ScrollViewer itself, not from the
    /// behavior instance.
    /// </summary>
    public static readonly DependencyProperty IsAutoScrollingProperty =
        DependencyProperty.RegisterAttached(
                "IsAutoScrolling",
                typeof(bool),
                typeof(AutoScrollBehavior),
                new PropertyMetadata(false));

    public static bool GetIsAutoScrolling(DependencyObject obj)
    {
        return (bool)obj.GetValue(IsAutoScrollingProperty);
    }

    public static void SetIsAutoScrolling(DependencyObject obj, bool value)
    {
        obj.SetValue(IsAutoScrollingProperty, value);
    }

    protected override void Initialize()
    {
        AssociatedObject.ScrollChanged += OnScrollChanged;
    }

    protected override void Uninitialize()
    {
        AssociatedObject.ScrollChanged -= OnScrollChanged;
    }

    private void OnScrollChanged(object sender, ScrollChangedEventArgs e)
    {
        // Only growth of the extent triggers the jump. Scrolling by the user (zero extent change)
        // or shrinking content leaves the position alone.
        if (e.ExtentHeightChange > 0 && (bool)AssociatedObject.GetValue(IsAutoScrollingProperty))
        {
            AssociatedObject.ScrollToEnd();
        }
    }
}
