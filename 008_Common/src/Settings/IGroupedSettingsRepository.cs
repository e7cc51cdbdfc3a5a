namespace Common.Settings
{
    /// <summary>
    /// Settings repository that also manages named groups by id.
    /// </summary>
    public interface IGroupedSettingsRepository : ISettingsRepository
    {
        /// <summary>
        /// Sets the settings group with the provided info.
        /// </summary>
        /// <param name="id">The settings group id.</param>
        /// <param name="name">The settings group name.</param>
        void SetSettingsGroup(string id, string name);
        
        /// <summary>
        /// Renames the group with the given id.
        /// </summary>
        void RenameSettingsGroup(string id, string newGroupName);

        /// <summary>
        /// Removes the settings group with the provided id.
        /// </summary>
        /// <param name="id">The settings group id (name) to remove.</param>
        void RemoveSettingsGroup(string id);
    }
}
