/*
 * Message-only System.Exception subclass named for a null item view type in the builder.
 */
namespace FeedRenderer.Exceptions
{
    public class RendererBuilderNullItemViewTypeException : System.Exception
    {
        public RendererBuilderNullItemViewTypeException(string message) : base(message)
        {
        }
    }
}
