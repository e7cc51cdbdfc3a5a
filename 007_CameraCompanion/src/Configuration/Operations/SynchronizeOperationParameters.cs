using System.Collections.Immutable;
using System.Linq;
using Telvonex.Core.Contracts;
using Common;

namespace CameraCompanion.Configuration.Operations
{
    /// <summary>
    /// Parameters used in a <see cref="SynchronizeOperation{TActionRules}"/>.
    /// </summary>
    public class SynchronizeOperationParameters
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SynchronizeOperationParameters"/> class.
        /// </summary>
        public SynchronizeOperationParameters(IImmutableList<SerialNumber> serialNumbers)
        {
            // Duplicates are removed while the order of first appearance is kept. For example, A,
            // B, A becomes A, B.
            Parameter.RequiresNotNull(serialNumbers, nameof(serialNumbers));

            // Each SerialNumber is converted to a string before comparing, so duplicates are
            // detected by their string values.
            this.SerialNumbers = serialNumbers.Select(serialNumber => (string)serialNumber).Distinct().ToImmutableList();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SynchronizeOperationParameters"/> class.
        /// </summary>
        public SynchronizeOperationParameters(IImmutableList<string> serialNumbers)
        {
            Parameter.RequiresNotNull(serialNumbers, nameof(serialNumbers));

            this.SerialNumbers = serialNumbers.Distinct().ToImmutableList();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SynchronizeOperationParameters"/> class.
        /// </summary>
        public SynchronizeOperationParameters(params string[] serialNumbers)
        {
            // The params array is null only when null is passed explicitly. Calling with no
            // arguments gives an empty list.
            Parameter.RequiresNotNull(serialNumbers, nameof(serialNumbers));

            this.SerialNumbers = serialNumbers.Distinct().ToImmutableList();
        }

        /// <summary>
        /// Gets the immutable list of serial numbers this parameters applies to.
        /// </summary>
        public IImmutableList<string> SerialNumbers { get; }
    }
}
