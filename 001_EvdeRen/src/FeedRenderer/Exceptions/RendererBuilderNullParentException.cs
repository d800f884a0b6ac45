/*
 * Message-only System.Exception subclass named for a null parent in the builder.
 */
namespace FeedRenderer.Exceptions
{
    public class RendererBuilderNullParentException : System.Exception
    {
        public RendererBuilderNullParentException(string message) : base(message)
        {
        }
    }
}
