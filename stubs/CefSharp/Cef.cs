// Stand-in for CefSharp's process-wide entry point: initialization state and the global cookie
// manager, kept in memory.
using System;

namespace CefSharp
{
    /// <summary>
    /// Process-wide browser start and stop.
    /// </summary>
    public static class Cef
    {
        private static CookieManager cookieManager;

        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// Initializes once per process; a second call throws, as the caller must only start once.
        /// </summary>
        public static bool Initialize(CefSettingsBase settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException(nameof(settings));
            }

            if (IsInitialized)
            {
                throw new InvalidOperationException("Cef can only be initialized once per process.");
            }

            cookieManager = new CookieManager();
            IsInitialized = true;
            return true;
        }

        public static void Shutdown()
        {
            cookieManager = null;
            IsInitialized = false;
        }

        /// <summary>
        /// Null until Cef is initialized.
        /// </summary>
        public static ICookieManager GetGlobalCookieManager()
        {
            return cookieManager;
        }
    }
}
