/*
 * Message-only System.Exception subclass named for a null prototypes collection in the builder.
 */
namespace FeedRenderer.Exceptions
{
    public class RendererBuilderNullPrototypesCollectionException : System.Exception
    {
        public RendererBuilderNullPrototypesCollectionException(string message) : base(message)
        {
        }
    }
}
