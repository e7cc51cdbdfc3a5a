namespace Telvonex.MediaEngine.Stitching
{
    using Telvonex.Core.Contracts;

    /// <summary>
    /// Configuration for stitching.
    /// </summary>
    public class StitcherConfiguration
    {
        #region Static Fields

        /// <summary>
        /// Static instance setting no stitching.
        /// </summary>
        public static readonly StitcherConfiguration NoStitching = new StitcherConfiguration();
        #endregion Static Fields
        #region Constructors and Destructor

        /// <summary>
        /// Constructs a new <see cref="StitcherConfiguration"/> class.
        /// </summary>
        /// <param name="transformTable">Transform table for the stitching.</param>
        public StitcherConfiguration(byte[] transformTable)
        {
            // A null table is rejected here. Only NoStitching holds a null table, so a null from
            // GetTransformTable means stitching is disabled.
            Parameter.RequiresNotNull(transformTable);
            this.transformTable = transformTable;
        }

        /// <summary>
        /// Prevents a default instance of the <see cref="StitcherConfiguration"/> class from being created.
        /// </summary>
        private StitcherConfiguration()
        {
            this.transformTable = null;
        }
        #endregion Constructors and Destructor
        #region Fields

        /// <summary>
        /// Transform table for the stitching.
        /// </summary>
        private byte[] transformTable;
        #endregion Fields
        #region Public Methods and Operators

        /// <summary>
        /// Reads the transform table.
        /// </summary>
        /// <returns>Transform table as byte array.</returns>
        public byte[] GetTransformTable()
        {
            // This returns the same array that was passed in, not a copy. Changes made by the
            // caller or the receiver are seen by every holder of this configuration.
            return this.transformTable;
        }
        #endregion
    }
}
