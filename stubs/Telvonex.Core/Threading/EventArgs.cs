// Stand-in for the maker's Telvonex.Core library (not part of this commit): event data of one value.
namespace Telvonex.Core.Threading
{
    using System;

    public class EventArgs<T> : EventArgs
    {
        public EventArgs(T data)
        {
            this.Data = data;
        }

        public T Data { get; }
    }
}
