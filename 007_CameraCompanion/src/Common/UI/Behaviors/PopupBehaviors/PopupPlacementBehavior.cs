/*
 * Positions a Popup relative to its placement target. It switches the popup to custom placement
 * and supplies a callback that computes one offset from HorizontalPlacement and VerticalPlacement.
 * Offsets are measured from the target's top-left corner: Top puts the popup fully above the
 * target, Bottom fully below it, and Center aligns their vertical midpoints.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Common.UI.Behaviors.PopupBehaviors;

internal class PopupPlacementBehavior : BehaviorBase<Popup>
{
    public static readonly DependencyProperty HorizontalPlacementProperty = DependencyProperty.Register(
    nameof(HorizontalPlacement),
    typeof(HorizontalPlacement),
    typeof(PopupPlacementBehavior));

    public static readonly DependencyProperty VerticalPlacementProperty = DependencyProperty.Register(
    nameof(VerticalPlacement),
    typeof(VerticalPlacement),
    typeof(PopupPlacementBehavior));

    public HorizontalPlacement HorizontalPlacement
    {
        get => (HorizontalPlacement)GetValue(HorizontalPlacementProperty);
        set => SetValue(HorizontalPlacementProperty, value);
    }

    public VerticalPlacement VerticalPlacement
    {
        get => (VerticalPlacement)GetValue(VerticalPlacementProperty);
        set => SetValue(VerticalPlacementProperty, value);
    }

    protected override void Initialize()
    {
        base.Initialize();

        // With custom placement, WPF calls the callback whenever the popup is positioned, so the
        // current placement property values are read at that time.
        AssociatedObject.Placement = PlacementMode.Custom;
        AssociatedObject.CustomPopupPlacementCallback = CustomPopupPlacementCallback;
    }

    private CustomPopupPlacement[] CustomPopupPlacementCallback(Size popupSize, Size targetSize, Point offset)
    {
        var point = new Point
        {
            X = GetHorizontalOffset(popupSize, targetSize, HorizontalPlacement),
            Y = GetVerticalOffset(popupSize, targetSize, VerticalPlacement),
        };

        // Returns a single candidate whose primary axis is horizontal; WPF may still shift the
        // popup to keep it on screen.
        return new[] { new CustomPopupPlacement(point, PopupPrimaryAxis.Horizontal) };
    }

    private static double GetVerticalOffset(Size popupSize, Size targetSize, VerticalPlacement verticalPlacement)
    {
        // Center with a popup height of 60 and a target height of 20 gives -30 + 10 = -20, so the
        // popup extends 20 pixels above and below the target. Any other value throws the exception
        // built by Asserter.FailException.
        double result = verticalPlacement switch
        {
            VerticalPlacement.Top => -popupSize.Height,
            VerticalPlacement.Bottom => targetSize.Height,
            VerticalPlacement.Center => -(popupSize.Height / 2) + (targetSize.Height / 2),
            _ => throw Asserter.FailException("Invalid vertical placement " + verticalPlacement),
        };

        return result;
    }

    /// <summary>
    /// Right puts the popup fully right of the target and Left fully left of it; Center with
    /// widths 100 and 40 gives -30.
    /// </summary>
    private static double GetHorizontalOffset(Size popupSize, Size targetSize, HorizontalPlacement horizontalPlacement)
    {
        double result = horizontalPlacement switch
        {
            HorizontalPlacement.Left => -popupSize.Width,
            HorizontalPlacement.Right => targetSize.Width,
            HorizontalPlacement.Center => -(popupSize.Width / 2) + (targetSize.Width / 2),
            _ => throw Asserter.FailException("Invalid vertical placement " + horizontalPlacement),
        };

        return result;
    }
}
