/*
 * Code-behind for the feedback dialog; it only loads the XAML markup.
 */
using System.Windows;

namespace CameraCompanion.ApplicationWindow.Menu.Private.Feedback.Private
{
	internal partial class FeedbackDialog
	{
		public FeedbackDialog()
		{
			InitializeComponent();
		}
	}
}
