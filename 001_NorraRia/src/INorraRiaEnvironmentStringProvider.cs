/*
 * Returns the current environment as a string.
 */
namespace NorraRia
{
    public interface INorraRiaEnvironmentStringProvider
    {
        string GetEnvironmentString();
    }
}
