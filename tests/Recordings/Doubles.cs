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

        protected override object Invoke(MethodInfo targetMethod, object[] args) => this.answer(targetMethod.Name, args);
    }
}
