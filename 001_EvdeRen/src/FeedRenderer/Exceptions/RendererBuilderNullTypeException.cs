/*
 * Message-only System.Exception subclass named for a null type in the builder.
 */
namespace FeedRenderer.Exceptions
{
    public class RendererBuilderNullTypeException : System.Exception
    {
        public RendererBuilderNullTypeException(string message) : base(message)
        {
        }
    }
}
