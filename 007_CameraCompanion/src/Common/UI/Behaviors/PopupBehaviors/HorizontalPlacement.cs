namespace CameraCompanion.Common.UI.Behaviors.PopupBehaviors;

/// <summary>
/// Where a popup goes beside its target, left to right.
/// </summary>
public enum HorizontalPlacement
{
    Left,
    Center,
    Right,
}
