// Stand-in for the maker's Telvonex.Core library (not part of this commit): the named logger behind Log.Create.
namespace Telvonex.Core.Logging.Private
{
    using System;
    using System.Runtime.CompilerServices;
    using log4net.Core;

    [Telvonex.Core.DependencyInjection.ExcludeRegistration]
    internal sealed class Logger : ILog
    {
        private readonly string name;

        public Logger(string name)
        {
            this.name = name;
        }

        public void Trace(string format, params object[] args) => Log.Write(Level.Trace, this.name, format, args);

        public void Trace(Func<string> message)
        {
            if (log4net.LogManager.GetLogger(typeof(Log).Assembly, this.name).Logger.IsEnabledFor(Level.Trace))
            {
                Log.Write(Level.Trace, this.name, message());
            }
        }

        public void Trace(object message) => Log.Write(Level.Trace, this.name, message);

        public void Debug(string format, params object[] args) => Log.Write(Level.Debug, this.name, format, args);

        public void Debug([CallerMemberName] string message = null) => Log.Write(Level.Debug, this.name, message);

        public void Info(string format, params object[] args) => Log.Write(Level.Info, this.name, format, args);

        public void Info([CallerMemberName] string message = null) => Log.Write(Level.Info, this.name, message);

        public void Warn(string format, params object[] args) => Log.Write(Level.Warn, this.name, format, args);

        public void Error(string format, params object[] args) => Log.Write(Level.Error, this.name, format, args);

        public void Fatal(string format, params object[] args) => Log.Write(Level.Fatal, this.name, format, args);
    }
}
