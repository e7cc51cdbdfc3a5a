// Stand-in for the maker's Telvonex.Core library (not part of this commit): the priority a
// TaskThrottler runs work at.
namespace Telvonex.Core.Threading
{
    public enum TaskPriority
    {
        Normal,
    }
}
