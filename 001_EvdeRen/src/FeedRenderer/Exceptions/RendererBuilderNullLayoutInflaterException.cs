/*
 * Message-only System.Exception subclass named for a null layout inflater in the builder.
 */
namespace FeedRenderer.Exceptions
{
    public class RendererBuilderNullLayoutInflaterException : System.Exception
    {
        public RendererBuilderNullLayoutInflaterException(string message) : base(message)
        {
        }
    }
}
