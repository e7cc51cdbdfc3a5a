// Stand-in for the maker's Telvonex.UI library (not part of this commit): the view model base that
// keeps property values by name, raises PropertyChanged when a set changes one, and validates the
// properties that rules are registered for (IDataErrorInfo gives bindings the first failing rule's message).
// The load hooks run, and View is set, when a view showing the view model loads and unloads (ViewLifetime).
namespace Telvonex.UI.Mvvm
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using Telvonex.UI.Mvvm.Private;
    using Telvonex.UI.Mvvm.Validation;

    public abstract class ViewModelBase : IViewModelBase, IDataErrorInfo
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private readonly List<PropertyValidator> validators = new List<PropertyValidator>();

        protected ViewModelBase()
        {
            ViewLifetime.EnsureRegistered();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The view that shows this view model, set when it loads; null before.
        /// </summary>
        public IView View { get; internal set; }

        string IDataErrorInfo.Error => null;

        string IDataErrorInfo.this[string columnName] =>
            this.validators.Where(v => v.PropertyName == columnName).Select(v => v.GetError()).FirstOrDefault(e => e != null);

        public virtual void OnLoaded()
        {
        }

        public virtual Task OnLoadedAsync()
        {
            return Task.CompletedTask;
        }

        public virtual void OnUnloaded()
        {
        }

        public virtual Task OnUnloadedAsync()
        {
            return Task.CompletedTask;
        }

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
        /// Raises PropertyChanged for each property named by the expressions, in order.
        /// </summary>
        protected void OnPropertiesChanged(params Expression<Func<object>>[] properties)
        {
            foreach (var property in properties)
            {
                var body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
                this.OnPropertyChanged(((MemberExpression)body).Member.Name);
            }
        }

        /// <summary>
        /// An empty property name tells bindings that every property may have changed.
        /// </summary>
        protected void NotifyAllPropertiesChanged()
        {
            this.OnPropertyChanged(string.Empty);
        }

        protected void RegisterValidators<T>(Expression<Func<T>> property, params IValidationRule[] rules)
        {
            this.RegisterValidators(property, () => true, rules);
        }

        /// <summary>
        /// The rules apply to the property only while canValidate answers true.
        /// </summary>
        protected void RegisterValidators<T>(Expression<Func<T>> property, Func<bool> canValidate, params IValidationRule[] rules)
        {
            var name = ((MemberExpression)property.Body).Member.Name;
            var read = property.Compile();
            foreach (var rule in rules)
            {
                this.validators.Add(new PropertyValidator(name, () => read(), canValidate, rule));
            }
        }

        protected bool IsValid<T>(Expression<Func<T>> property)
        {
            var name = ((MemberExpression)property.Body).Member.Name;
            return this.validators.Where(v => v.PropertyName == name).All(v => v.GetError() == null);
        }

        /// <summary>
        /// True when every registered rule passes (and whatever a derived class adds in OnValidate).
        /// </summary>
        public bool Validate()
        {
            return this.OnValidate();
        }

        protected virtual bool OnValidate()
        {
            return this.validators.All(v => v.GetError() == null);
        }

        private sealed class PropertyValidator
        {
            private readonly Func<object> read;
            private readonly Func<bool> canValidate;
            private readonly IValidationRule rule;

            public PropertyValidator(string propertyName, Func<object> read, Func<bool> canValidate, IValidationRule rule)
            {
                this.PropertyName = propertyName;
                this.read = read;
                this.canValidate = canValidate;
                this.rule = rule;
            }

            public string PropertyName { get; }

            public string GetError()
            {
                return !this.canValidate() || this.rule.Validate(this.read()) ? null : this.rule.ErrorMessage;
            }
        }
    }
}
