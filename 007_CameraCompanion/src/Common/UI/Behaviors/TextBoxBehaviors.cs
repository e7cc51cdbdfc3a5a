/*
 * Provides two attached flags for text boxes. SelectAllTextOnFocus selects the whole text whenever
 * the box gains focus, including through the first mouse click, and FocusOnLoaded moves focus into
 * a TextBox once it has loaded. Each flag's change callback adds its handlers when set to true and
 * removes them when set to false.
 */
using Telvonex.UI.UIDispatcher;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace CameraCompanion.Common.UI.Behaviors;

internal static class TextBoxBehaviors
{
    public static readonly DependencyProperty SelectAllTextOnFocusProperty =
        DependencyProperty.RegisterAttached(
            "SelectAllTextOnFocus",
            typeof(bool),
            typeof(TextBoxBehaviors),
            new PropertyMetadata(SetSelectAllTextOnFocusChanged));

    public static readonly DependencyProperty FocusOnLoadedProperty =
        DependencyProperty.RegisterAttached(
            "FocusOnLoaded",
            typeof(bool),
            typeof(TextBoxBehaviors),
            new PropertyMetadata(SetFocusOnLoadedChanged));

    public static bool GetSelectAllTextOnFocus(DependencyObject target)
    {
        return (bool)target.GetValue(SelectAllTextOnFocusProperty);
    }

    public static void SetSelectAllTextOnFocus(DependencyObject target, bool value)
    {
        target.SetValue(SelectAllTextOnFocusProperty, value);
    }

    public static bool GetFocusOnLoaded(DependencyObject target)
    {
        return (bool)target.GetValue(FocusOnLoadedProperty);
    }

    public static void SetFocusOnLoaded(DependencyObject target, bool value)
    {
        target.SetValue(FocusOnLoadedProperty, value);
    }

    private static void SetSelectAllTextOnFocusChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
    {
        if (target is not UIElement element)
        {
            return;
        }

        if ((bool)e.NewValue)
        {
            // The mouse handler makes the first click only focus the box instead of also placing
            // the caret, which would otherwise undo the selection made on focus.
            element.PreviewMouseLeftButtonDown += PreviewMouseLeftButtonDown;
            element.GotKeyboardFocus += SelectAllText;
            // Both the keyboard-focus and the logical-focus events run SelectAllText, so either
            // kind of focus change selects the text.
            element.GotFocus += SelectAllText;
        }
        else
        {
            element.PreviewMouseLeftButtonDown -= PreviewMouseLeftButtonDown;
            element.GotKeyboardFocus -= SelectAllText;
            element.GotFocus -= SelectAllText;
        }
    }

    private static void SetFocusOnLoadedChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
    {
        if (target is not TextBox element)
        {
            return;
        }

        if ((bool)e.NewValue)
        {
            element.Loaded += OnLoaded;
        }
        else
        {
            element.Loaded -= OnLoaded;
        }
    }

    private static void PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        var textBoxSource = FindTextBoxSource(e);
        if (textBoxSource is null)
        {
            return;
        }

        // Only the click that gives focus is swallowed; clicks in a box that already has focus
        // pass through, so the caret can be placed normally.
        if (!textBoxSource.IsKeyboardFocusWithin)
        {
            textBoxSource.Focus();
            e.Handled = true;
        }
    }

    private static TextBox FindTextBoxSource(MouseButtonEventArgs e)
    {
        // Walks up the visual tree from the clicked element to the nearest ancestor whose type is
        // exactly TextBox, skipping derived types. A source that is not a UIElement, or reaching
        // the root, returns null.
        DependencyObject source = e.OriginalSource as UIElement;

        while (source is not null && source.GetType() != typeof(TextBox))
        {
            source = VisualTreeHelper.GetParent(source);
        }

        return (TextBox)source;
    }

    private static void SelectAllText(object sender, RoutedEventArgs e)
    {
        // Uses the original source, so the text box that actually received focus is the one
        // selected, even when the handler sits on an ancestor.
        if (e.OriginalSource is TextBox textBox)
        {
            textBox.SelectAll();
            e.Handled = true;
        }
    }

    private static void OnLoaded(object sender, RoutedEventArgs e)
    {
        // Focus is deferred through the dispatcher service instead of being set directly inside
        // the Loaded handler.
        IDispatcherService dispatcherService = new DispatcherService();
        dispatcherService.BeginDispatchOnUIThread(() =>
        {
            if (e.OriginalSource is TextBox textBox)
            {
                textBox.Focus();
                e.Handled = true;
            }
        });
    }
}
