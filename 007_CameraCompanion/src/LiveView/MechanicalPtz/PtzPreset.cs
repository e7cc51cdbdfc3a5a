/*
 * Immutable PTZ preset record. The constructor is private, so position number, name and home flag
 * are set only once, through Create.
 */
namespace CameraCompanion.LiveView.MechanicalPtz
{
    /// <summary>
    /// A saved PTZ position of a camera.
    /// </summary>
    internal class PtzPreset
    {
        private PtzPreset(int positionNumber, string name, bool isHome)
        {
            this.PositionNumber = positionNumber;
            this.Name = name;
            this.IsHome = isHome;
        }

        public int PositionNumber { get; }

        public string Name { get; }

        public bool IsHome { get; }

        /// <summary>
        /// The only way to build a preset; it passes the values through unchanged.
        /// </summary>
        public static PtzPreset Create(int positionNumber, string name, bool isHome)
        {
            return new PtzPreset(positionNumber, name, isHome);
        }
    }
}
