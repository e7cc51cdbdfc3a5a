/*
 * Supplies the VMS API stage as a string.
 */
namespace NorraRia
{
    public interface INorraRiaAddressProvider
    {
        string VmsApiStage { get; }
    }
}
