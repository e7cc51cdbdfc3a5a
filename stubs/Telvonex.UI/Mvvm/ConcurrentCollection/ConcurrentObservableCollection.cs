// Stand-in for the maker's Telvonex.UI library (not part of this commit): a list whose changes are made under a lock,
// so any thread may change it, and whose change notifications are raised on the UI thread when a dispatcher
// service is given (on the changing thread otherwise).
namespace Telvonex.UI.Mvvm.ConcurrentCollection
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using Telvonex.UI.UIDispatcher;

    public class ConcurrentObservableCollection<T> : IConcurrentObservableCollection<T>, IList
    {
        private readonly List<T> items = new List<T>();
        private readonly object sync = new object();
        private readonly IDispatcherService dispatcherService;

        public ConcurrentObservableCollection()
        {
        }

        public ConcurrentObservableCollection(IDispatcherService dispatcherService)
        {
            this.dispatcherService = dispatcherService;
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        public int Count
        {
            get
            {
                lock (this.sync)
                {
                    return this.items.Count;
                }
            }
        }

        public bool IsReadOnly => false;

        public T this[int index]
        {
            get
            {
                lock (this.sync)
                {
                    return this.items[index];
                }
            }

            set
            {
                T old;
                lock (this.sync)
                {
                    old = this.items[index];
                    this.items[index] = value;
                }

                this.Notify(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value, old, index), false);
            }
        }

        public void Replace(T oldItem, T newItem)
        {
            this[this.IndexOf(oldItem)] = newItem;
        }

        public void Add(T item)
        {
            int index;
            lock (this.sync)
            {
                index = this.items.Count;
                this.items.Add(item);
            }

            this.Notify(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index), true);
        }

        /// <summary>
        /// Adds the items in order; bindings are told to reset once rather than once per item.
        /// </summary>
        public void AddRange(IEnumerable<T> items)
        {
            var added = items.ToList();
            if (added.Count == 0)
            {
                return;
            }

            lock (this.sync)
            {
                this.items.AddRange(added);
            }

            this.Notify(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset), true);
        }

        public void Insert(int index, T item)
        {
            lock (this.sync)
            {
                this.items.Insert(index, item);
            }

            this.Notify(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index), true);
        }

        public bool Remove(T item)
        {
            int index;
            lock (this.sync)
            {
                index = this.items.IndexOf(item);
                if (index < 0)
                {
                    return false;
                }

                this.items.RemoveAt(index);
            }

            this.Notify(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index), true);
            return true;
        }

        public void RemoveAt(int index)
        {
            T item;
            lock (this.sync)
            {
                item = this.items[index];
                this.items.RemoveAt(index);
            }

            this.Notify(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index), true);
        }

        public void Clear()
        {
            lock (this.sync)
            {
                this.items.Clear();
            }

            this.Notify(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset), true);
        }

        public bool Contains(T item)
        {
            lock (this.sync)
            {
                return this.items.Contains(item);
            }
        }

        public int IndexOf(T item)
        {
            lock (this.sync)
            {
                return this.items.IndexOf(item);
            }
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            lock (this.sync)
            {
                this.items.CopyTo(array, arrayIndex);
            }
        }

        /// <summary>
        /// Enumerates a copy taken under the lock, so the list may change while a caller enumerates.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            lock (this.sync)
            {
                return this.items.ToList().GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        // The non-generic list, which a WPF ListCollectionView (a sorted camera view) takes.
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
            return this.Count - 1;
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

        void ICollection.CopyTo(Array array, int index)
        {
            lock (this.sync)
            {
                ((ICollection)this.items).CopyTo(array, index);
            }
        }

        private void Notify(NotifyCollectionChangedEventArgs e, bool countChanged)
        {
            Action raise = () =>
            {
                this.CollectionChanged?.Invoke(this, e);
                if (countChanged)
                {
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.Count)));
                }

                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Item[]"));
            };

            if (this.dispatcherService == null)
            {
                raise();
            }
            else
            {
                this.dispatcherService.DispatchOnUIThread(raise);
            }
        }
    }
}
