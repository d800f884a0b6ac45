/*
 * Message-only System.Exception subclass named for null binding types in the builder.
 */
namespace FeedRenderer.Exceptions
{
    public class RendererBuilderNullBindingTypesException : System.Exception
    {
        public RendererBuilderNullBindingTypesException(string message) : base(message)
        {
        }
    }
}
