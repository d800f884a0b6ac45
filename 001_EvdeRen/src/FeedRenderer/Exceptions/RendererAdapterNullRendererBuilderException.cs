/*
 * Message-only System.Exception subclass named for a null renderer builder in the adapter.
 */
namespace FeedRenderer.Exceptions
{
    public class RendererAdapterNullRendererBuilderException : System.Exception
    {
        public RendererAdapterNullRendererBuilderException(string message) : base(message)
        {
        }
    }
}
