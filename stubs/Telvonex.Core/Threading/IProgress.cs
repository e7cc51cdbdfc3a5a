// Stand-in for the maker's Telvonex.Core library (not part of this commit): a progress that work
// reports to and observers listen on.
namespace Telvonex.Core.Threading
{
    public interface IProgress<T> : IProgressProducer<T>, IProgressNotifier<T>
    {
    }
}
