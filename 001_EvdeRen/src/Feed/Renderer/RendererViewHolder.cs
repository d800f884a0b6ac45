/*
 * Wraps one renderer as a RecyclerView view holder whose item view is the renderer's RootView, so
 * the renderer must have run OnCreate before it is passed in.
 */
using Android.Runtime;
using AndroidX.RecyclerView.Widget;
using Android.Views;

namespace Feed.Renderer
{
    public class RendererViewHolder<T> : RecyclerView.ViewHolder where T : class
    {
        readonly Renderer<T> renderer;

        public RendererViewHolder(Renderer<T> renderer) : base(renderer.RootView)
        {
            this.renderer = renderer;
        }

        public Renderer<T> GetRenderer()
        {
            return renderer;
        }
    }
}
