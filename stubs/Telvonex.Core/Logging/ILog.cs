// Stand-in for the maker's Telvonex.Core library (not part of this commit): a named logger.
namespace Telvonex.Core.Logging
{
    using System;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// A logger that writes under one name; made by <see cref="Log.Create"/>.
    /// </summary>
    public interface ILog
    {
        void Trace(string format, params object[] args);

        void Trace(Func<string> message);

        void Trace(object message);

        void Debug(string format, params object[] args);

        /// <summary>
        /// Writes the message; without one, the name of the calling member.
        /// </summary>
        void Debug([CallerMemberName] string message = null);

        void Info(string format, params object[] args);

        /// <summary>
        /// Writes the message; without one, the name of the calling member.
        /// </summary>
        void Info([CallerMemberName] string message = null);

        void Warn(string format, params object[] args);

        void Error(string format, params object[] args);

        void Fatal(string format, params object[] args);
    }
}
