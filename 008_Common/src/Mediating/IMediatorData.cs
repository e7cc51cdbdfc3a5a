namespace Common.Mediating
{
    /// <summary>
    /// Marks a message that is published through the mediator.
    /// </summary>
    public interface IMediatorData
    {
    }
}
