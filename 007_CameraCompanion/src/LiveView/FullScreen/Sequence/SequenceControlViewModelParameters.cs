/*
 * Carries the commands and grid size used to build a sequence view. Construction rejects null
 * commands and any grid dimension below 2, so a 1x1 split can never produce one.
 */
using Telvonex.Core.Contracts;

namespace CameraCompanion.LiveView.FullScreen.Sequence;

internal class SequenceControlViewModelParameters
{
    public SequenceControlViewModelParameters(SequenceWindowCommands sequenceWindowCommands, uint rows, uint columns)
    {
        Parameter.RequiresNotNull(sequenceWindowCommands);
        Parameter.Requires(rows > 1, "rows cannot be less than 2");
        Parameter.Requires(columns > 1, "columns cannot be less than 2");

        SequenceWindowCommands = sequenceWindowCommands;
        Rows = rows;
        Columns = columns;
    }

    public SequenceWindowCommands SequenceWindowCommands { get; }

    public uint Rows { get; }

    public uint Columns { get; }
}
