/*
 * Holds the current and previous values of some reference type. Each Try method hands out one
 * value and reports whether it is non-null. Note that the constructor takes the current value
 * first, then the previous one.
 */
using Newtonsoft.Json;

namespace NorraRia.Event
{
    [JsonObject]
    public class EventData<T> where T : class
    {
        private readonly T before;
        private readonly T current;

        public EventData(T current, T before)
        {
            this.current = current;
            this.before = before;
        }

        public bool TryGetCurrent(out T currentData)
        {
            currentData = current;
            return currentData != null;
        }

        public bool TryGetPrevious(out T previous)
        {
            previous = before;
            return previous != null;
        }
    }
}
