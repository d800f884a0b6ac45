// Proto: completion arguments of a service client call carrying the response message.
namespace Proto
{
    public class CompletedEventArgs<TResponse> : EvdeRen.Logic.CallCompletedEventArgs where TResponse : class
    {
        public TResponse Response { get; internal set; }

        public override bool HasResponse => Response != null;
    }
}
