/*
 * Makes the first click into the site-name box select all of its text. The press records whether
 * the box already had focus, and the release selects all only if it did not.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace CameraCompanion.Sites.Name
{
	/// <summary>
	/// Interaction logic for NameControl.xaml
	/// </summary>
	internal partial class NameControl : UserControl
	{
		private bool hadFocus;
		
		public NameControl()
		{
			InitializeComponent();
		}

		private void TextBox_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// This is read in the preview stage of the press, before the click moves focus into
			// the box.
			hadFocus = SiteNameTextBox.IsFocused;
		}

		private void TextBox_OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (!hadFocus)
			{
				SiteNameTextBox.SelectAll();
			}
		}
	}
}
