/*
 * A control with no logic beyond two dependency properties, a message and a command, which a style
 * or template can bind to show text and run a retry action. Message defaults to an empty string;
 * Command has no default.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CameraCompanion.UI.Controls
{
    internal class RetryOverlay : Control
    {
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register(nameof(Message), typeof(string), typeof(RetryOverlay), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(RetryOverlay));

        public string Message
        {
            get => (string)GetValue(MessageProperty);
            set => SetValue(MessageProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }
    }
}
