/*
 * Lets a pinch gesture resize a grid row. Each manipulation step scales the row's current actual
 * height by the vertical scale delta and writes the result into Height. When the gesture ends,
 * SaveHeightCommand is executed with a null parameter. RowDefinition must be set before touch
 * input arrives, because the delta handler reads it without a check.
 */
using Telvonex.UI.Mvvm;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CameraCompanion.Common.UI.Behaviors;

internal class GridSplitterTouchBehavior : BehaviorBase<FrameworkElement>
{
    private static readonly DependencyProperty RowDefinitionProperty =
        DependencyProperty.Register(
            "RowDefinition",
            typeof(RowDefinition),
            typeof(GridSplitterTouchBehavior));

    private static readonly DependencyProperty SaveHeightCommandProperty =
        DependencyProperty.Register(
            "SaveHeightCommand",
            typeof(ICommand),
            typeof(GridSplitterTouchBehavior));

    private static readonly DependencyProperty HeightCommandProperty =
        DependencyProperty.Register(
            "Height",
            typeof(GridLength),
            typeof(GridSplitterTouchBehavior));

    public RowDefinition RowDefinition
    {
        get { return (RowDefinition)GetValue(RowDefinitionProperty); }
        set { SetValue(RowDefinitionProperty, value); }
    }

    public ICommand SaveHeightCommand
    {
        get { return (ICommand)GetValue(SaveHeightCommandProperty); }
        set { SetValue(SaveHeightCommandProperty, value); }
    }

    public GridLength Height
    {
        get { return (GridLength)GetValue(HeightCommandProperty); }
        set { SetValue(HeightCommandProperty, value); }
    }

    protected override void Initialize()
    {
        AssociatedObject.ManipulationDelta += OnManipulationDelta;
        AssociatedObject.ManipulationCompleted += OnManipulationCompleted;
    }

    protected override void Uninitialize()
    {
        AssociatedObject.ManipulationDelta -= OnManipulationDelta;
        AssociatedObject.ManipulationCompleted -= OnManipulationCompleted;
    }

    private void OnManipulationDelta(object sender, ManipulationDeltaEventArgs e)
    {
        // The scale applies to the row's actual height at this moment: a 200 pixel row with
        // Scale.Y 1.1 gives a fixed 220 pixel GridLength.
        Height = new GridLength(RowDefinition.ActualHeight * e.DeltaManipulation.Scale.Y);
    }

    private void OnManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
    {
        // Null-conditional, so without a command the gesture only changes Height.
        SaveHeightCommand?.Execute(null);
    }
}
