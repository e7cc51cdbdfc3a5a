// Stand-in for the maker's Telvonex.Core library (not part of this commit): the static logger,
// written through log4net, which the program configures at start.
namespace Telvonex.Core.Logging
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.Threading;
    using System.Threading.Tasks;
    using log4net.Core;
    using Telvonex.Core.Logging.Private;

    /// <summary>
    /// Writes log lines under the name of the calling class, or of the class named. Messages with
    /// arguments are composite format strings; a message without arguments is written as it is; an
    /// exception goes with its message, or fills its {0} where it has one. Contexts mark the lines
    /// written inside them (log4net logical-thread property <see cref="ContextProperty"/>).
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// The log4net logical-thread stack that holds the open contexts.
        /// </summary>
        public const string ContextProperty = "LogContext";

        private static int lastContextId;

        public static ILog Create(string name = null)
        {
            return new Logger(name ?? CallerName());
        }

        public static void Trace(string format, params object[] args) => Write(Level.Trace, null, format, args);

        public static void Trace(object message) => Write(Level.Trace, null, message);

        public static void Trace(string message, Exception exception = null, string className = null) => Write(Level.Trace, className, message, exception);

        public static void Debug(string format, params object[] args) => Write(Level.Debug, null, format, args);

        public static void Debug(object message) => Write(Level.Debug, null, message);

        public static void Debug(string message, Exception exception = null, string className = null) => Write(Level.Debug, className, message, exception);

        public static void Info(string format, params object[] args) => Write(Level.Info, null, format, args);

        public static void Info(object message) => Write(Level.Info, null, message);

        public static void Info(string message, Exception exception = null, string className = null) => Write(Level.Info, className, message, exception);

        public static void Warn(string format, params object[] args) => Write(Level.Warn, null, format, args);

        public static void Warn(object message) => Write(Level.Warn, null, message);

        public static void Warn(string message, Exception exception = null, string className = null) => Write(Level.Warn, className, message, exception);

        public static void Error(string format, params object[] args) => Write(Level.Error, null, format, args);

        public static void Error(object message) => Write(Level.Error, null, message);

        public static void Error(string message, Exception exception = null, string className = null) => Write(Level.Error, className, message, exception);

        public static void Fatal(string format, params object[] args) => Write(Level.Fatal, null, format, args);

        public static void Fatal(object message) => Write(Level.Fatal, null, message);

        /// <summary>
        /// Opens a context, named or numbered, that marks every line written until it is disposed,
        /// also across awaits.
        /// </summary>
        public static IDisposable CreateDisposableContext(string name = null)
        {
            string context = name ?? Interlocked.Increment(ref lastContextId).ToString(CultureInfo.InvariantCulture);
            return log4net.LogicalThreadContext.Stacks[ContextProperty].Push(context);
        }

        public static void Context(Action action)
        {
            using (CreateDisposableContext())
            {
                action();
            }
        }

        public static T Context<T>(Func<T> action)
        {
            using (CreateDisposableContext())
            {
                return action();
            }
        }

        public static async Task Context(Func<Task> action)
        {
            using (CreateDisposableContext())
            {
                await action().ConfigureAwait(false);
            }
        }

        public static async Task<T> Context<T>(Func<Task<T>> action)
        {
            using (CreateDisposableContext())
            {
                return await action().ConfigureAwait(false);
            }
        }

        internal static void Write(Level level, string name, string format, object[] args)
        {
            string message = args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args);
            Write(level, name, (object)message);
        }

        internal static void Write(Level level, string name, object message)
        {
            if (message is Exception exception)
            {
                Write(level, name, (object)exception.Message, exception);
                return;
            }

            Write(level, name, message, null);
        }

        private static void Write(Level level, string name, string message, Exception exception)
        {
            if (exception != null && message.Contains("{0}", StringComparison.Ordinal))
            {
                Write(level, name, message, new object[] { exception });
                return;
            }

            Write(level, name, (object)message, exception);
        }

        private static void Write(Level level, string name, object message, Exception exception)
        {
            log4net.ILog logger = log4net.LogManager.GetLogger(typeof(Log).Assembly, name ?? CallerName());
            logger.Logger.Log(typeof(Log), level, message, exception);
        }

        /// <summary>
        /// The class that called into the logger: the first one on the stack outside this namespace,
        /// taking the class that holds a lambda or an async method rather than the one the compiler
        /// made for it.
        /// </summary>
        private static string CallerName()
        {
            Type type = null;
            foreach (StackFrame frame in new StackTrace(1, false).GetFrames())
            {
                type = frame.GetMethod()?.DeclaringType;
                if (type != null && type.Namespace != typeof(Log).Namespace && type.Namespace != typeof(Logger).Namespace)
                {
                    break;
                }
            }

            while (type?.DeclaringType != null && type.Name.StartsWith("<", StringComparison.Ordinal))
            {
                type = type.DeclaringType;
            }

            return type?.FullName ?? "Telvonex";
        }
    }
}
