/*
 * A slider that also offers SetValueCommand, so markup can jump it to a number passed as the
 * command parameter.
 */
namespace CameraCompanion.Recordings.ToolBar.Private
{
    using Telvonex.UI.Mvvm;
    using System.Windows;
    using System.Windows.Input;

    internal partial class SpeedSlider
    {
        public static readonly DependencyProperty SetValueCommandProperty =
            DependencyProperty.Register("SetValueCommand", typeof(ICommand), typeof(SpeedSlider));

        public SpeedSlider()
        {
            // Assigned before InitializeComponent, so the XAML loaded there can already bind to
            // the command.
            SetValueCommand = new RelayCommand(SetValue);
            InitializeComponent();
        }

        public ICommand SetValueCommand
        {
            get
            {
                return (ICommand)GetValue(SetValueCommandProperty);
            }

            set
            {
                SetValue(SetValueCommandProperty, value);
            }
        }

        private void SetValue(object parameter)
        {
            int number;
            // The parameter is parsed from its string form; for example, "3" sets Value to 3, and
            // non-integer text leaves Value unchanged.
            if (int.TryParse(parameter.ToString(), out number))
            {
                Value = number;
            }
        }
    }
}
