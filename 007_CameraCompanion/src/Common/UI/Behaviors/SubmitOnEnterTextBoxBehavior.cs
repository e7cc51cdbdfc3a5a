/*
 * Pushes a TextBox's Text binding to its source when Enter is pressed, which matters when the
 * binding does not update on every keystroke. A TextBox without a Text binding is left alone.
 */
using Telvonex.UI.Mvvm;

using System.Windows.Controls;
using System.Windows.Input;

namespace CameraCompanion.Common.UI.Behaviors;

public class SubmitOnEnterTextBoxBehavior : BehaviorBase<TextBox>
{
    protected override void Initialize()
    {
        base.Initialize();

        AssociatedObject.PreviewKeyDown += OnPreviewKeyDown;
    }

    protected override void Uninitialize()
    {
        AssociatedObject.PreviewKeyDown -= OnPreviewKeyDown;

        base.Uninitialize();
    }

    private void OnPreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Enter)
        {
            // The key is not marked handled, so Enter still reaches the TextBox and any later
            // handlers.
            AssociatedObject.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
        }
    }
}
