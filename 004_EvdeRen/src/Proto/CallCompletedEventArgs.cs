// Completion arguments of the server calls: EvdeRen.Logic.CallCompletedEventArgs is the base the callers validate,
// Proto.CompletedEventArgs<TResponse> adds the response message.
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

namespace Proto
{
    public class CompletedEventArgs<TResponse> : EvdeRen.Logic.CallCompletedEventArgs where TResponse : class
    {
        public TResponse Response { get; internal set; }

        public override bool HasResponse => Response != null;
    }
}
