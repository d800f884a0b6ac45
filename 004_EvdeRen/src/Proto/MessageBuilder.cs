// Proto: base of the message builders (protobuf-csharp-port style CreateBuilder/SetX/Build).
namespace Proto
{
    public abstract class MessageBuilder<TMessage> where TMessage : new()
    {
        protected readonly TMessage Message = new TMessage();

        public TMessage Build() => Message;

        public TMessage BuildPartial() => Message;
    }
}
