using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Common.UI.Converters
{
    /// <summary>Provides a converter for converting multiple commands into a single command.</summary>
    public class CommandAggregatingConverter : OneWayMultiValueConverter
    {
        /// <summary>
        /// Converts an array of target values to a source value, given the
        /// source type, the conversion parameter and the explicit culture.
        /// </summary>
        /// <param name="values">The target values.</param>
        /// <param name="targetType">The target type.</param>
        /// <param name="parameter">The conversion parameter.</param>
        /// <param name="culture">The explicit culture.</param>
        /// <returns>The source value.</returns>
        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The commands are captured when the binding converts. A new RelayCommand is built
            // each time the inputs change, and values that are not commands are ignored.
            var commands = values.OfType<ICommand>().ToList();
            // The aggregate can execute while at least one inner command can execute. With no
            // commands it is always disabled.
            var relayCommand = new RelayCommand(() => ExecuteCommands(commands, parameter), () => commands.Any(command => command.CanExecute(parameter)));

            return relayCommand;
        }

        /// <summary>Executes all commands that can be executed.</summary>
        /// <param name="commands">The commands.</param>
        /// <param name="parameter">The parameter.</param>
        private static void ExecuteCommands(IEnumerable<ICommand> commands, object parameter)
        {
            // Each command's CanExecute is checked again just before it runs, so a command
            // disabled by an earlier command in the list is skipped.
            foreach (var command in commands.Where(command => command.CanExecute(parameter)))
            {
                command.Execute(parameter);
            }
        }
    }   
}
