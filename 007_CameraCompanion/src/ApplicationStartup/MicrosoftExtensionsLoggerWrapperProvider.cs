using Microsoft.Extensions.Logging;

namespace CameraCompanion.ApplicationStartup
{
    /// <summary>
    /// Logger provider that provides <see cref="MicrosoftExtensionsLoggerWrapper"/> to extension methods expecting the <see cref="ILoggerProvider"/> interface.
    /// </summary>
    public sealed class MicrosoftExtensionsLoggerWrapperProvider : ILoggerProvider
    {
        /// <summary>
        /// Each call returns a new wrapper; there is no cache keyed by category.
        /// </summary>
        public ILogger CreateLogger(string categoryName)
        {
            return new MicrosoftExtensionsLoggerWrapper(categoryName);
        }
        
        public void Dispose()
        {
        }
    }
}
