/*
 * Base class for list item views built from prototypes. OnCreate stores the content, has the
 * subclass inflate its view, tags the root view with the renderer, then calls SetUpView and
 * HookListeners in that order. Render is separate and abstract. SetContent swaps the content for a
 * recycled view, and Copy clones a prototype to make new instances.
 */
using Android.Content;
using Android.Runtime;
using Android.Views;
using AndroidX.AppCompat.App;
using FeedRenderer.Exceptions;

namespace Feed.Renderer
{
    public abstract class Renderer<T> : Java.Lang.Object, Java.Lang.ICloneable where T : class
    {
        private T content;

        public View RootView { get; private set; }

        /// <summary>
        /// Throws RendererNullInflatedViewException when Inflate returns null, before SetUpView or
        /// HookListeners run.
        /// </summary>
        public void OnCreate(T content, LayoutInflater layoutInflater, ViewGroup parent)
        {
            this.content = content;
            RootView = Inflate(layoutInflater, parent);

            if (RootView == null)
            {
                throw new RendererNullInflatedViewException("inflated view can't be null");
            }

            // Storing the renderer as the view's tag lets code holding only the view get back to
            // its renderer.
            RootView.Tag = this;
            SetUpView(RootView);
            HookListeners(RootView);
        }

        /// <summary>
        /// Returns null until OnCreate has inflated the root view.
        /// </summary>
        protected Context GetContext()
        {
            if (RootView == null)
            {
                return null;
            }

            return RootView.Context;
        }

        protected T GetContent()
        {
            return content;
        }

        /// <summary>
        /// Falls back to black when no view, and so no resources, exist yet.
        /// </summary>
        protected Android.Graphics.Color GetColor(int resId)
        {
            var resources = GetResources();
            if (resources == null)
                return Android.Graphics.Color.Black;

            return resources.GetColor(resId);
        }

        protected Android.Content.Res.Resources GetResources()
        {
            var context = GetContext();
            return context == null ? null : context.Resources;
        }

        /// <summary>
        /// Returns null when the view's context is not an AppCompatActivity.
        /// </summary>
        protected AppCompatActivity GetActivity()
        {
            return GetContext() as AppCompatActivity;
        }

        protected abstract View Inflate(LayoutInflater layoutInflater, ViewGroup parent);

        protected abstract void HookListeners(View rootView);

        protected abstract void SetUpView(View rootView);

        public abstract void Render();

        /// <summary>
        /// Only replaces the stored content. The view is not refreshed until Render is called.
        /// </summary>
        public void SetContent(T content)
        {
            this.content = content;
        }

        /// <summary>
        /// Returns null when cloning throws RendererCloneNotSupportedException; the exception is
        /// only logged.
        /// </summary>
        public Renderer<T> Copy()
        {
            Renderer<T> renderer = null;
            try
            {
                renderer = (Renderer<T>) Clone();
            }
            catch (RendererCloneNotSupportedException)
            {
                System.Console.WriteLine("Renderer All your renderers should be clonables.");
            }

            return renderer;
        }
    }
}
