// Stand-in for the maker's Telvonex.UI library (not part of this commit): calls a handler whenever the source raises
// PropertyChanged for the property the handler was registered with (or for all properties, with an empty name).
// The source is typed by the view model interface the caller holds; the object behind it must notify changes.
namespace Telvonex.UI.Mvvm
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq.Expressions;

    public class PropertyObserver<TSource>
        where TSource : class
    {
        private readonly TSource source;
        private readonly Dictionary<string, Action<TSource>> handlers = new Dictionary<string, Action<TSource>>();

        public PropertyObserver(TSource source)
        {
            this.source = source ?? throw new ArgumentNullException(nameof(source));
            ((INotifyPropertyChanged)source).PropertyChanged += this.OnPropertyChanged;
        }

        public PropertyObserver<TSource> RegisterHandler(Expression<Func<TSource, object>> property, Action<TSource> handler)
        {
            var name = GetPropertyName(property);
            lock (this.handlers)
            {
                this.handlers[name] = handler ?? throw new ArgumentNullException(nameof(handler));
            }

            return this;
        }

        public PropertyObserver<TSource> UnregisterHandler(Expression<Func<TSource, object>> property)
        {
            var name = GetPropertyName(property);
            lock (this.handlers)
            {
                this.handlers.Remove(name);
            }

            return this;
        }

        private static string GetPropertyName(Expression<Func<TSource, object>> property)
        {
            var body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
            return ((MemberExpression)body).Member.Name;
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            List<Action<TSource>> toCall;
            lock (this.handlers)
            {
                if (string.IsNullOrEmpty(e.PropertyName))
                {
                    toCall = new List<Action<TSource>>(this.handlers.Values);
                }
                else
                {
                    toCall = new List<Action<TSource>>();
                    if (this.handlers.TryGetValue(e.PropertyName, out var handler))
                    {
                        toCall.Add(handler);
                    }
                }
            }

            foreach (var handler in toCall)
            {
                handler(this.source);
            }
        }
    }
}
