/*
 * Maintains a read-only HasNavigationFocus flag that is true only while an element holds keyboard
 * focus reached through keyboard input; focus gained by clicking leaves it false. Turning
 * ObserveNavigationFocus on subscribes to GotKeyboardFocus and Unloaded. Each keyboard-driven
 * focus gain subscribes to LostKeyboardFocus, whose handler clears the flag and unsubscribes
 * itself.
 */
using System.Windows;
using System.Windows.Input;

namespace CameraCompanion.Common.UI.Behaviors;

public static class KeyboardNavigationFocusBehavior
{
    public static readonly DependencyProperty ObserveNavigationFocusProperty =
        DependencyProperty.RegisterAttached(
            "ObserveNavigationFocus",
            typeof(bool),
            typeof(KeyboardNavigationFocusBehavior),
            new UIPropertyMetadata(false, OnObserveNavigationFocusPropertyChanged));

    /// <summary>
    /// The key is private, so only this class can set HasNavigationFocus; everyone else reads it
    /// through the public property.
    /// </summary>
    private static readonly DependencyPropertyKey HasNavigationFocusPropertyKey =
        DependencyProperty.RegisterAttachedReadOnly(
        "HasNavigationFocus",
        typeof(bool),
        typeof(KeyboardNavigationFocusBehavior),
        new FrameworkPropertyMetadata(false));

    public static readonly DependencyProperty HasNavigationFocusProperty =
    HasNavigationFocusPropertyKey.DependencyProperty;

    public static bool GetObserveNavigationFocus(DependencyObject instance)
    {
        return (bool)instance.GetValue(ObserveNavigationFocusProperty);
    }

    public static void SetObserveNavigationFocus(DependencyObject instance, bool value)
    {
        instance.SetValue(ObserveNavigationFocusProperty, value);
    }

    public static bool GetHasNavigationFocus(DependencyObject instance)
    {
        return (bool)instance.GetValue(HasNavigationFocusProperty);
    }

    private static void SetHasNavigationFocus(DependencyObject instance, bool value)
    {
        instance.SetValue(HasNavigationFocusPropertyKey, value);
    }

    private static void OnObserveNavigationFocusPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not FrameworkElement element)
        {
            return;
        }

        if ((bool)e.NewValue)
        {
            element.GotKeyboardFocus += OnGotKeyboardFocus;
            // Unloaded detaches the handlers, and Loaded attaches them again when the element
            // returns.
            element.Unloaded += OnUnloaded;
        }
        else
        {
            // Turning observation off removes the focus, Unloaded and Loaded handlers, which
            // covers the element whether or not it is currently loaded.
            element.GotKeyboardFocus -= OnGotKeyboardFocus;
            element.Unloaded -= OnUnloaded;
            element.Loaded -= OnLoaded;
        }
    }

    private static void OnGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
        // Focus gained while the most recent input came from any device other than the keyboard
        // leaves the flag unchanged.
        if (InputManager.Current.MostRecentInputDevice is KeyboardDevice)
        {
            var element = (UIElement)sender;
            SetHasNavigationFocus(element, true);
            // Removed again by OnLostKeyboardFocus once focus leaves.
            element.LostKeyboardFocus += OnLostKeyboardFocus;
        }
    }

    private static void OnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
        var element = (UIElement)sender;
        SetHasNavigationFocus(element, false);
        element.LostKeyboardFocus -= OnLostKeyboardFocus;
    }

    private static void OnUnloaded(object sender, RoutedEventArgs e)
    {
        var element = (FrameworkElement)sender;
        element.GotKeyboardFocus -= OnGotKeyboardFocus;
        element.Unloaded -= OnUnloaded;
        // Removing Loaded before adding it keeps it from being subscribed twice if Unloaded fires
        // more than once.
        element.Loaded -= OnLoaded;
        element.Loaded += OnLoaded;
    }

    private static void OnLoaded(object sender, RoutedEventArgs e)
    {
        var element = (FrameworkElement)sender;
        element.Loaded -= OnLoaded;
        element.GotKeyboardFocus += OnGotKeyboardFocus;
        element.Unloaded += OnUnloaded;
    }
}
