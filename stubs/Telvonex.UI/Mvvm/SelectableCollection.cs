// Stand-in for the maker's Telvonex.UI library (not part of this commit): a list of selectable items that passes on
// each item's IsSelectedChanged as SelectionChanged, naming the item.
namespace Telvonex.UI.Mvvm
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    public class SelectableCollection<T> : ObservableCollection<T>
        where T : ISelectable
    {
        public SelectableCollection()
        {
        }

        public SelectableCollection(IEnumerable<T> items)
        {
            this.AddRange(items);
        }

        public event EventHandler<SelectionStateChangedEventArgs> SelectionChanged;

        /// <summary>
        /// The items selected now, in list order.
        /// </summary>
        public IEnumerable<T> SelectedItems => this.Where(item => item.IsSelected).ToList();

        public void AddRange(IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                this.Add(item);
            }
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            item.IsSelectedChanged += this.OnItemSelectedChanged;
        }

        protected override void SetItem(int index, T item)
        {
            this[index].IsSelectedChanged -= this.OnItemSelectedChanged;
            base.SetItem(index, item);
            item.IsSelectedChanged += this.OnItemSelectedChanged;
        }

        protected override void RemoveItem(int index)
        {
            this[index].IsSelectedChanged -= this.OnItemSelectedChanged;
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (var item in this)
            {
                item.IsSelectedChanged -= this.OnItemSelectedChanged;
            }

            base.ClearItems();
        }

        private void OnItemSelectedChanged(object sender, SelectedStateChangedEventArgs e)
        {
            this.SelectionChanged?.Invoke(this, new SelectionStateChangedEventArgs((ISelectable)sender, e.Action));
        }
    }
}
