/*
 * Try-pattern search for a free TCP port between a start and an end bound.
 */
namespace NorraRia.Common.Net
{
    internal interface IUnusedTcpPortService
    {
        bool TryGetUnusedTcpPort(int start, int end, out int unusedPort);
    }
}
