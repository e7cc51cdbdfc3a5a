/*
 * Code-behind for the name entry view: each time the view becomes visible it moves focus to the
 * name box and selects the existing text, so typing replaces it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CameraCompanion.Cameras.AddCameras.Private
{
    /// <summary>
    /// Interaction logic for EnterNameView.xaml
    /// </summary>
    internal partial class EnterNameView: UserControl
    {
        public EnterNameView()
        {
            InitializeComponent();
        }

        private void OnVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                FocusManager.SetFocusedElement(FocusManager.GetFocusScope(this), NameBox);
                NameBox.SelectAll();
            }
        }
    }
}
