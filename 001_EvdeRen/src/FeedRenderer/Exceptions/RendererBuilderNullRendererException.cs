/*
 * Message-only System.Exception subclass named for a null renderer in the builder.
 */
namespace FeedRenderer.Exceptions
{
    public class RendererBuilderNullRendererException : System.Exception
    {
        public RendererBuilderNullRendererException(string message) : base(message)
        {
        }
    }
}
