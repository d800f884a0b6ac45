using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;


namespace Ui.Renderes.Exceptions
{
    // A content type mismatch renderer exception informs the developer their content
    // instance, bound to a given FeedRenderer, does not correspond to the one that was
    // set for the renderer.
    public class RendererContentTypeMismatchException : System.Exception
    {
        /// <summary>
        /// Thrown by the feed card renderers when GetContent is not the model type they render. The
        /// message names the actual type.
        /// </summary>
        public RendererContentTypeMismatchException(string message) : base(message)
        {
        }
    }
}
