/*
 * Lets the mouse wheel step an integer Position between 0 and Maximum. Each full wheel notch moves
 * it by one, and the wheel event is marked handled.
 */
using Telvonex.UI.Mvvm;

using System;
using System.Windows;
using System.Windows.Input;

namespace CameraCompanion.Common.UI.Behaviors;

internal class SliderScrollBehavior : BehaviorBase<FrameworkElement>
{
    private const int SingleMouseWheelTickDelta = 120;

    public static readonly DependencyProperty PositionProperty =
        DependencyProperty.Register(
            "Position",
            typeof(int),
            typeof(SliderScrollBehavior));

    public static readonly DependencyProperty MaximumProperty =
        DependencyProperty.Register(
            "Maximum",
            typeof(int),
            typeof(SliderScrollBehavior));

    public int Maximum
    {
        get { return (int)GetValue(MaximumProperty); }
        set { SetValue(MaximumProperty, value); }
    }

    public int Position
    {
        get { return (int)GetValue(PositionProperty); }
        set { SetValue(PositionProperty, value); }
    }

    protected override void Initialize()
    {
        AssociatedObject.PreviewMouseWheel += OnPreviewMouseWheel;
    }

    protected override void Uninitialize()
    {
        AssociatedObject.PreviewMouseWheel -= OnPreviewMouseWheel;
    }

    private void OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
    {
        var position = Position;
        // Integer division: a delta of 120 adds 1 and -240 subtracts 2, while a partial delta such
        // as 60 adds 0. The result is then clamped to the range 0 to Maximum.
        position += e.Delta / SingleMouseWheelTickDelta;
        position = Math.Max(position, 0);
        position = Math.Min(position, Maximum);
        Position = position;
        // Handled keeps the wheel from also scrolling an enclosing element.
        e.Handled = true;
    }
}
