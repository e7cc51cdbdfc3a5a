namespace Common.Help
{
    /// <summary>
    /// Launches context-based help in the user's web browser.
    /// </summary>
    public interface IHelpService
    {
        /// <summary>
        /// Shows help in an external browser based on the specified help ID.
        /// </summary>
        /// <param name="helpId"><see cref="HelpId"/> referring to the context-sensitive help to show.</param>
        void ShowHelp(HelpId helpId);
    }
}
