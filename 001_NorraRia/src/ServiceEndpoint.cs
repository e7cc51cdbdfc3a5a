/*
 * Internal endpoint selector with None as the zero default.
 */
namespace NorraRia
{
    internal enum ServiceEndpoint
    {
        None = 0,
        Vapix = 1,
        Communication = 2
    }
}
