/*
 * Attached flag that, once set to true on a FrameworkElement, clears that element's DataContext
 * the next time the element unloads. The element then no longer holds its bound object through
 * DataContext.
 */
using System.Windows;

namespace CameraCompanion.Common.UI.Behaviors;

public static class DataContextBehaviors
{
    public static readonly DependencyProperty IsUnloadRemovingDataContextProperty =
        DependencyProperty.RegisterAttached(
            "IsUnloadRemovingDataContext",
            typeof(bool),
            typeof(DataContextBehaviors),
            new PropertyMetadata(IsUnloadRemovingDataContextPropertyChanged));

    public static bool GetIsUnloadRemovingDataContext(DependencyObject target)
    {
        return (bool)target.GetValue(IsUnloadRemovingDataContextProperty);
    }

    public static void SetIsUnloadRemovingDataContext(DependencyObject target, bool value)
    {
        target.SetValue(IsUnloadRemovingDataContextProperty, value);
    }

    private static void IsUnloadRemovingDataContextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // Targets that are not FrameworkElements, and false values, are ignored.
        if (d is FrameworkElement element
            && e.NewValue is bool newValue
            && newValue)
        {
            element.Unloaded += Unloaded;
        }
    }

    private static void Unloaded(object sender, RoutedEventArgs e)
    {
        if (sender is FrameworkElement element)
        {
            // The handler removes itself after clearing, so the DataContext is cleared once per
            // subscription and a later Loaded does not restore it.
            element.DataContext = null;
            element.Unloaded -= Unloaded;
        }
    }
}
