// Stand-in for the maker's Telvonex.Core library (not part of this commit): the side of a progress
// that work reports to.
namespace Telvonex.Core.Threading
{
    public interface IProgressProducer<T>
    {
        void Report(T value);
    }
}
