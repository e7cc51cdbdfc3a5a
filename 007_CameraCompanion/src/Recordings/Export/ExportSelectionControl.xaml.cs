/*
 * Code-behind that loads the export selection XAML and swallows bring-into-view requests.
 */
using System.Windows;

namespace CameraCompanion.Recordings.Export
{
   /// <summary>
   /// Interaction logic for ExportSelectionControl.xaml
   /// </summary>
   partial class ExportSelectionControl
   {
      public ExportSelectionControl()
      {
         InitializeComponent();
      }

      private void OnRequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
      {
         // Handling the request stops it from bubbling, so enclosing scroll viewers do not jump
         // when an inner element takes focus.
         e.Handled = true;
      }
   }
}
