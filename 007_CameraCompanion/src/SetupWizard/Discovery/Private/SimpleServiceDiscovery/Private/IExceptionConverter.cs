using System.Threading.Tasks;

namespace CameraCompanion.SetupWizard.Discovery.Private.SimpleServiceDiscovery.Private
{
    /// <summary>
    /// Wraps UDP receive tasks so that exceptions raised by ICMP replies are converted rather than
    /// escaping unchanged.
    /// </summary>
    internal interface IExceptionConverter
    {
        /// <summary>
        /// Converts exceptions while awaiting the passed in <see cref="Task"/>.
        /// </summary>
        /// <remarks>
        /// Required because of dotnet API:s throwing exceptions when ICMP return packets triggers.
        /// </remarks>
        /// <param name="input"><see cref="Task"/> awaiting input.</param>
        /// <returns>The passed in task with awaited exceptions.</returns>
        Task ConvertUdpExceptionsAsync(Task input);
    }
}
