/*
 * Message-only System.Exception subclass named for null content in the builder.
 */
namespace FeedRenderer.Exceptions
{
    public class RendererBuilderNullContentException : System.Exception
    {
        public RendererBuilderNullContentException(string message) : base(message)
        {
        }
    }
}
