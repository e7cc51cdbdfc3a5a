namespace Common.Settings
{
    public interface ISettingsGroup
    {
        /// <summary>
        /// The id of an owning settings group.
        /// </summary>
        string Id { get; }
    }
}
