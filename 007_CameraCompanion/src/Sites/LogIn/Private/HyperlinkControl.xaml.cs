/*
 * Code-behind for a hyperlink-style user control. It exposes a text and a command as dependency
 * properties so both can be set or bound from XAML, while the markup holds the look.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CameraCompanion.Sites.LogIn.Private
{
    /// <summary>
    /// Interaction logic for HyperlinkControl.xaml
    /// </summary>
    internal partial class HyperlinkControl : UserControl
    {
        /// <summary>
        /// Registered without metadata, so the default is null and no change callback runs.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register(
                nameof(Text),
                typeof(string),
                typeof(HyperlinkControl));

        /// <summary>
        /// Also registered without metadata, so it defaults to null until a command is set or
        /// bound.
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register(
                nameof(Command),
                typeof(ICommand),
                typeof(HyperlinkControl));

        public HyperlinkControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// These CLR wrappers only forward to GetValue and SetValue. Bindings skip the wrappers, so
        /// logic added here would not run on binding updates.
        /// </summary>
        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }
    }
}
