/*
 * Pushes a TextBox's Text binding to its source whenever the box loses keyboard focus, so the
 * source is updated without an explicit submit. Without a Text binding, nothing happens.
 */
using Telvonex.UI.Mvvm;

using System.Windows.Controls;
using System.Windows.Input;

namespace CameraCompanion.Common.UI.Behaviors;

public class SubmitOnLostFocusTextBoxBehavior : BehaviorBase<TextBox>
{
    protected override void Initialize()
    {
        base.Initialize();

        AssociatedObject.LostKeyboardFocus += OnLostKeyboardFocus;
    }

    protected override void Uninitialize()
    {
        AssociatedObject.LostKeyboardFocus -= OnLostKeyboardFocus;

        base.Uninitialize();
    }

    private void OnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
        AssociatedObject.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
    }
}
