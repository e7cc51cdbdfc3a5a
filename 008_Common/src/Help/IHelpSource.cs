namespace Common.Help
{
    /// <summary>
    /// Provides information about where help (help ID and URL) can be found
    /// through the <see cref="IHelpService"/>.
    /// </summary>
    public interface IHelpSource
    {
        /// <summary>
        /// The help page tied to this view.
        /// </summary>
        HelpId HelpId { get; }
    }
}
