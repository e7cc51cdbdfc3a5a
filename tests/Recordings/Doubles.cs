using System;
using System.Reflection;

namespace Tests.Recordings
{
    /// <summary>
    /// Test double of an interface: every call is answered by the given function, by member name.
    /// </summary>
    public class Double<T> : DispatchProxy where T : class
    {
        private Func<string, object[], object> answer;

        public static T Answering(Func<string, object[], object> answer)
        {
            var proxy = Create<T, Double<T>>();
            ((Double<T>)(object)proxy).answer = answer;
            return proxy;
        }

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            var result = this.answer(targetMethod.Name, args);
            var type = targetMethod.ReturnType;
            if (result != null || type == typeof(void))
            {
                return result;
            }

            // Unanswered: a value type's default, an observable that never raises, else null.
            return type.IsValueType ? Activator.CreateInstance(type)
                : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IObservable<>)
                    ? Activator.CreateInstance(typeof(Never<>).MakeGenericType(type.GetGenericArguments()))
                    : null;
        }
    }

    internal sealed class Never<T> : IObservable<T>, IDisposable
    {
        public IDisposable Subscribe(IObserver<T> observer) => this;

        public void Dispose()
        {
        }
    }
}
