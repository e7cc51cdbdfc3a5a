/*
 * A base for WPF commands. Execute first records a usage telemetry event carrying the subclass's
 * TrackName, then runs the subclass's ExecuteCommand. Change notification is handed to WPF's
 * CommandManager.
 */
using System;
using System.Management;
using System.Windows.Input;
using Common.Telemetry;

namespace Common.Commands
{
    public abstract class CommandBase : ICommand, ITrackedItem
    {
        public abstract string TrackName { get; }

        /// <summary>
        /// Handlers are attached to the global CommandManager.RequerySuggested event, so CanExecute
        /// is re-queried whenever WPF suggests it, not when this command changes state.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            
            remove => CommandManager.RequerySuggested -= value;
        }
        
        public abstract bool CanExecute(object parameter = null);

        public void Execute(object parameter = null)
        {
            // Tracking comes before execution, so the event is recorded even if ExecuteCommand
            // then throws.
            TrackCommand(this.TrackName);
            this.ExecuteCommand(parameter);
        }

        public abstract void ExecuteCommand(object parameter = null);

        private static void TrackCommand(string commandName)
        {
            TrackData data = TrackData.Create().AddName(commandName);
            Track.Event(TelemetryCategory.Usage, TelemetryLabel.CommandEvent, data);
        }
    }
}
