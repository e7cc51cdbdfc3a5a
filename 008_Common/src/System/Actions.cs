namespace System
{
    /// <summary>
    /// Useful extension methods for working with <see cref="Action"/>s
    /// </summary>
    public static class Actions
    {
        /// <summary>
        /// An empty action that does absolutely nothing.
        /// </summary>
        public static void DoNothing()
        {
        }

        /// <summary>
        /// An empty action that does absolutely nothing.
        /// </summary>
        public static void DoNothing<T>(T value)
        {
        }
    }
}
