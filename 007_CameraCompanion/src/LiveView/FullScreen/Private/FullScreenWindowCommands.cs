/*
 * Holds the commands a full-screen window binds to, plus two values that are read through
 * delegates. IsHighQualitySelected and NumberOfRows invoke their delegate on every read, so they
 * reflect the supplier's current state rather than a value captured at construction.
 */
namespace CameraCompanion.LiveView.FullScreen.Private
{
    using System;
    using System.Windows.Input;

    using Telvonex.Core.Contracts;

    internal class FullScreenWindowCommands
    {
        private readonly Func<uint> numberOfRows;
        private readonly Func<bool> isHighQualitySelected;

        public FullScreenWindowCommands(
            ICommand showSplitCommand,
            ICommand exitCommand,
            ICommand toggleShowSequenceCommand,
            ICommand changeStretchModeCommand,
            ICommand changeStreamQualityCommand,
            Func<bool> isHighQualitySelected,
            Func<uint> numberOfRows)
        {
            Parameter.RequiresNotNull(showSplitCommand);
            Parameter.RequiresNotNull(exitCommand);
            Parameter.RequiresNotNull(toggleShowSequenceCommand);
            Parameter.RequiresNotNull(changeStretchModeCommand);
            Parameter.RequiresNotNull(numberOfRows);

            this.ShowSplitCommand = showSplitCommand;
            this.ExitCommand = exitCommand;
            this.ToggleShowSequenceCommand = toggleShowSequenceCommand;
            this.ChangeStretchModeCommand = changeStretchModeCommand;
            this.ChangeStreamQualityCommand = changeStreamQualityCommand;
            this.isHighQualitySelected = isHighQualitySelected;
            this.numberOfRows = numberOfRows;
        }

        /// <summary>
        /// The setters are private and are only used by the constructor, so the commands stay fixed
        /// for the lifetime of the object.
        /// </summary>
        public ICommand ShowSplitCommand { get; private set; }

        public ICommand ExitCommand { get; private set; }

        public ICommand ToggleShowSequenceCommand { get; private set; }

        public ICommand ChangeStretchModeCommand { get; private set; }

        public ICommand ChangeStreamQualityCommand { get; private set; }

        public bool IsHighQualitySelected => this.isHighQualitySelected.Invoke();

        public uint NumberOfRows => this.numberOfRows.Invoke();
    }
}
