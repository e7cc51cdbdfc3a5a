// Stand-in for the maker's Telvonex.UI library (not part of this commit): a list that any thread may change and that
// tells bindings of each change.
namespace Telvonex.UI.Mvvm.ConcurrentCollection
{
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;

    public interface IConcurrentObservableCollection<T> : IList<T>, IReadOnlyList<T>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        new int Count { get; }

        new T this[int index] { get; set; }

        void AddRange(IEnumerable<T> items);

        /// <summary>
        /// Puts newItem where oldItem is, keeping its position.
        /// </summary>
        void Replace(T oldItem, T newItem);
    }
}
