namespace Telvonex.MediaEngine.Redaction
{
    /// <summary>
    /// Configuration for redaction.
    /// </summary>
    public class RedactionConfiguration
    {
        /// <summary>
        /// Constructs a new <see cref="RedactionConfiguration"/> instance.
        /// </summary>
        /// <param name="isUsingRedaction">Whether redaction is used.</param>
        public RedactionConfiguration(bool isUsingRedaction)
        {
            // NoRedaction comes from the private constructor and leaves IsUsingRedaction at its
            // default, false. A public instance created with false is a separate object, not that
            // singleton.
            this.IsUsingRedaction = isUsingRedaction;
        }

        /// <summary>
        /// Prevents a default instance of the <see cref="RedactionConfiguration"/> class from being created.
        /// </summary>
        private RedactionConfiguration()
        {
        }

        /// <summary>
        /// Gets whether Telvonex Media Control is using redaction or not.
        /// </summary>
        public bool IsUsingRedaction { get; }

        /// <summary>
        /// Static instance setting no redaction.
        /// </summary>
        public static readonly RedactionConfiguration NoRedaction = new RedactionConfiguration();
    }
}
