// Stand-in for the maker's Telvonex.UI library (not part of this commit): the collection as a
// non-generic list too, which WPF's list collection views (sorting, as the camera lists do) need.
namespace Telvonex.UI.Mvvm.ConcurrentCollection
{
    using System.Collections;

    public partial class ConcurrentObservableCollection<T> : IList
    {
        bool IList.IsFixedSize => false;

        bool ICollection.IsSynchronized => true;

        object ICollection.SyncRoot => this.sync;

        object IList.this[int index]
        {
            get => this[index];
            set => this[index] = (T)value;
        }

        int IList.Add(object value)
        {
            this.Add((T)value);
            return this.IndexOf((T)value);
        }

        bool IList.Contains(object value) => value is T item && this.Contains(item);

        int IList.IndexOf(object value) => value is T item ? this.IndexOf(item) : -1;

        void IList.Insert(int index, object value) => this.Insert(index, (T)value);

        void IList.Remove(object value)
        {
            if (value is T item)
            {
                this.Remove(item);
            }
        }

        void ICollection.CopyTo(System.Array array, int index)
        {
            lock (this.sync)
            {
                ((ICollection)this.items).CopyTo(array, index);
            }
        }
    }
}
