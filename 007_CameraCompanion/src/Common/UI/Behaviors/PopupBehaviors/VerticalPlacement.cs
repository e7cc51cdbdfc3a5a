namespace CameraCompanion.Common.UI.Behaviors.PopupBehaviors;

/// <summary>
/// Where a popup goes beside its target, top to bottom.
/// </summary>
public enum VerticalPlacement
{
    Top,
    Center,
    Bottom,
}
