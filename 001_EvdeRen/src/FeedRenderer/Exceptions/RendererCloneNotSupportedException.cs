/*
 * Message-only System.Exception subclass named for a renderer clone that is not supported.
 */
namespace FeedRenderer.Exceptions
{
    public class RendererCloneNotSupportedException : System.Exception
    {
        public RendererCloneNotSupportedException(string message) : base(message)
        {
        }
    }
}
