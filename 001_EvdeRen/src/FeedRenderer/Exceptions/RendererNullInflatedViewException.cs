/*
 * Message-only System.Exception subclass named for a null inflated view.
 */
namespace FeedRenderer.Exceptions
{
    public class RendererNullInflatedViewException : System.Exception
    {
        public RendererNullInflatedViewException(string message) : base(message)
        {
        }
    }
}
