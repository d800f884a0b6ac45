/*
 * Message-only System.Exception subclass named for an adapter item type mismatch.
 */
namespace FeedRenderer.Exceptions
{
    public class RendererAdapterGetItemTypeMismatchException : System.Exception
    {
        public RendererAdapterGetItemTypeMismatchException(string message) : base(message)
        {
        }
    }
}
