// Completion arguments of a server call, as the callers validate them (ResponseValidator); Proto.CompletedEventArgs<T> adds the response.
using System;

namespace EvdeRen.Logic
{
    public class CallCompletedEventArgs : EventArgs
    {
        public bool Cancelled { get; internal set; }

        public Exception Error { get; internal set; }

        public object UserState { get; internal set; }

        public virtual bool HasResponse => false;

        public Proto.Result Result { get; internal set; }
    }
}
