/*
 * Message-only System.Exception subclass named for a null view type in the builder.
 */
namespace FeedRenderer.Exceptions
{
    public class RendererBuilderNullViewTypeException : System.Exception
    {
        public RendererBuilderNullViewTypeException(string message) : base(message)
        {
        }
    }
}
