// Stand-in for the maker's Telvonex.UI library (not part of this commit): a list of selectable items that raises
// SelectionChanged whenever one of its items is selected or deselected.
namespace Telvonex.UI.Mvvm
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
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
            item.PropertyChanged += this.OnItemPropertyChanged;
        }

        protected override void SetItem(int index, T item)
        {
            this[index].PropertyChanged -= this.OnItemPropertyChanged;
            base.SetItem(index, item);
            item.PropertyChanged += this.OnItemPropertyChanged;
        }

        protected override void RemoveItem(int index)
        {
            this[index].PropertyChanged -= this.OnItemPropertyChanged;
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (var item in this)
            {
                item.PropertyChanged -= this.OnItemPropertyChanged;
            }

            base.ClearItems();
        }

        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ISelectable.IsSelected) || string.IsNullOrEmpty(e.PropertyName))
            {
                this.SelectionChanged?.Invoke(this, new SelectionStateChangedEventArgs((ISelectable)sender));
            }
        }
    }
}
