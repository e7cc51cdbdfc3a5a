/*
 * Makes a date picker commit its chosen date as soon as its calendar closes, then returns keyboard
 * focus to the picker's template button.
 */
using System.Windows;
using System.Windows.Controls;

namespace CameraCompanion.Recordings.ToolBar.Private
{
    internal partial class DatePickerControl : UserControl
    {
        private const string DatePickerButtonName = "PART_Button";

        public DatePickerControl()
        {
            InitializeComponent();
        }

        private void DatePicker_HandleCalendarClosed(object sender, RoutedEventArgs e)
        {
            var datePicker = (DatePicker)sender;

            UpdateSelectedDateBindingSource(datePicker);

            datePicker.TryFindChild<Button>(DatePickerButtonName)?.Focus();
        }

        private static void UpdateSelectedDateBindingSource(FrameworkElement datePicker)
        {
            // Does nothing when SelectedDate has no binding, since GetBindingExpression then
            // returns null.
            datePicker.GetBindingExpression(DatePicker.SelectedDateProperty)?.UpdateSource();
        }
    }
}
