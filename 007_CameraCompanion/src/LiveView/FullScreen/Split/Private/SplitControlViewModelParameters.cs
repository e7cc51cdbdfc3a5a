/*
 * Carries the grid size, the command set and an optional selected cell for building a split view
 * model, and checks them once at construction.
 */
namespace CameraCompanion.LiveView.FullScreen.Split.Private
{
    using Telvonex.Core.Contracts;
    using CameraCompanion.LiveView.FullScreen.Private;

    internal class SplitControlViewModelParameters
    {
        /// <summary>
        /// Rows and columns must be non-zero and commands must not be null. selectedItem may be
        /// null, in which case a single-camera view falls back to the first camera.
        /// </summary>
        public SplitControlViewModelParameters(FullScreenWindowCommands commands, uint currentRows, uint currentColumns, ISplitItemControlViewModel selectedItem = null)
        {
            Parameter.RequiresNotNull(commands);
            Parameter.Requires(currentRows != 0, "rows cannot be less than 1");
            Parameter.Requires(currentColumns != 0, "columns cannot be less than 1");

                this.Commands = commands;
                this.CurrentRows = currentRows;
                this.CurrentColumns = currentColumns;
                this.SelectedItem = selectedItem;
        }

        public FullScreenWindowCommands Commands { get; private set; }

        /// <summary>
        /// Current amount of rows.
        /// </summary>
        public uint CurrentRows { get; private set; }

        /// <summary>
        /// Current amount of columns.
        /// </summary>
        public uint CurrentColumns { get; private set; }

        /// <summary>
        /// The selected item.
        /// </summary>
        public ISplitItemControlViewModel SelectedItem { get; private set; }
    }
}
