using System;

namespace CameraCompanion.Recordings.Playback
{
    /// <summary>
    /// Clock that drives playback position through Tick events.
    /// </summary>
    public interface IClockService
    {
        /// <summary>
        /// Indicates that a time tick has occurred.
        /// </summary>
        event EventHandler<TickEventArgs> Tick;

        /// <summary>
        /// Gets the clock position.
        /// </summary>
        DateTime Position { get; }

        /// <summary>
        /// Moves the clock to the provided position. This will throw new tick events.
        /// </summary>
        /// <param name="newPosition">The position the clock should be moved to.</param>
        void MoveToPosition(DateTime newPosition);

        /// <summary>
        /// Updates the tick value to the given position. This will not trigger any tick events, but subsequent updates from the actual clock will.
        /// </summary>
        /// <param name="updatedPosition">The new position of the clock.</param>
        void UpdateTick(DateTime updatedPosition);

        /// <summary>
        /// Turns tick updates back on; UpdateTick changes the position without raising events.
        /// </summary>
        void StartAcceptTickUpdates();
    }
}
