/*
 * Message-only System.Exception subclass named for a null view holder in the adapter.
 */
namespace FeedRenderer.Exceptions
{
    public class RendererAdapterNullViewHolderException : System.Exception
    {
        public RendererAdapterNullViewHolderException(string message) : base(message)
        {
        }
    }
}
