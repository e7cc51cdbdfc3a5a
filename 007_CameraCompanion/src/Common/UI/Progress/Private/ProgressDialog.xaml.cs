/*
 * Window for the progress dialog. An attempt to close it is routed to the cancel button's command
 * instead of closing directly.
 */
using System.ComponentModel;
using System.Windows;

namespace CameraCompanion.Common.UI.Progress.Private
{
    /// <summary>
    /// Interaction logic for ProgressDialog.xaml
    /// </summary>
    internal partial class ProgressDialog : Window
    {
        public ProgressDialog()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Closing goes through only when DialogResult is true. Otherwise the cancel command runs
        /// if it can, and the close is still cancelled, so the window stays open.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (this.DialogResult == true)
            {
                return;
            }

            var closeCommand = this.CancelButton.Command;

            if (closeCommand != null && closeCommand.CanExecute(this.CancelButton.CommandParameter))
            {
                closeCommand.Execute(this.CancelButton.CommandParameter);
            }

            e.Cancel = true;
        }
    }
}
