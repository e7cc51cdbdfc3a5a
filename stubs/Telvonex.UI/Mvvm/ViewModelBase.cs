// Stand-in for the maker's Telvonex.UI library (not part of this commit): the view model base that
// keeps property values by name and raises PropertyChanged when a set changes one.
namespace Telvonex.UI.Mvvm
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    public abstract class ViewModelBase : IViewModelBase
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The value last set under the name, or the type's default.
        /// </summary>
        protected T Get<T>([CallerMemberName] string propertyName = null)
        {
            lock (this.values)
            {
                return this.values.TryGetValue(propertyName, out var value) ? (T)value : default(T);
            }
        }

        /// <summary>
        /// Stores the value and raises PropertyChanged; an equal value changes nothing and raises nothing.
        /// </summary>
        protected bool Set<T>(T value, [CallerMemberName] string propertyName = null)
        {
            lock (this.values)
            {
                if (this.values.TryGetValue(propertyName, out var old) && EqualityComparer<T>.Default.Equals((T)old, value))
                {
                    return false;
                }

                this.values[propertyName] = value;
            }

            this.OnPropertyChanged(propertyName);
            return true;
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            this.OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        protected void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            this.PropertyChanged?.Invoke(this, e);
        }

        /// <summary>
        /// An empty property name tells bindings that every property may have changed.
        /// </summary>
        protected void NotifyAllPropertiesChanged()
        {
            this.OnPropertyChanged(string.Empty);
        }
    }
}
