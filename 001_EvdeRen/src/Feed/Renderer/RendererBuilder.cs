/*
 * Maps content items to RecyclerView view types and builds view holders from prototype renderers.
 * A prototype's position in the list is its view type number. GetItemViewType asks the overridable
 * GetPrototypeClass which renderer type fits the content, then finds that type's index.
 * BuildRendererViewHolder copies the prototype at the configured view type, creates it with no
 * content and wraps it in a RendererViewHolder. The prototypes, parent, layout inflater and view
 * type must all be set before building.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using FeedRenderer.Exceptions;

namespace Feed.Renderer
{
    public class RendererBuilder<T> where T : class
    {
        /// <summary>
        /// List order defines the view type numbers, so reordering prototypes changes which number
        /// maps to which renderer.
        /// </summary>
        private List<Renderer<T>> prototypes;
        private ViewGroup parent;
        private LayoutInflater layoutInflater;
        /// <summary>
        /// Starts at 0, so the -1 check before building only fails if -1 is set explicitly.
        /// </summary>
        private int viewType;

        public void SetPrototypes(List<Renderer<T>> prototypes)
        {
            if (prototypes == null)
            {
                throw new RendererBuilderNullPrototypesCollectionException(
                    "RendererBuilder has to be created with a non null collection of" +
                    "Collection<Renderer<T> to provide new or recycled Renderer instances");
            }

            this.prototypes = prototypes;
        }

        public RendererBuilder<T> WithParent(ViewGroup parent)
        {
            this.parent = parent;
            return this;
        }

        public RendererBuilder<T> WithLayoutInflater(LayoutInflater layoutInflater)
        {
            this.layoutInflater = layoutInflater;
            return this;
        }

        public RendererBuilder<T> WithViewType(int viewType)
        {
            this.viewType = viewType;
            return this;
        }     

        /// <summary>
        /// Example: with prototypes [A, B], a GetPrototypeClass that returns typeof(B) yields view
        /// type 1.
        /// </summary>
        public int GetItemViewType(T content)
        {
            var prototypeClass = GetPrototypeClass(content);
            ValidatePrototypeClass(prototypeClass);
            var itemViewType = GetItemViewType(prototypeClass);
            return itemViewType;
        }

        int GetViewTypeCount()
        {
            return prototypes.Count;
        }

        public RendererViewHolder<T> BuildRendererViewHolder()
        {
            ValidateAttributesToCreateANewRendererViewHolder();
            var renderer = GetPrototypeByIndex(viewType).Copy();
            // For reference types, default(T) is null, so the renderer starts empty and gets
            // content later through SetContent.
            renderer.OnCreate(default(T), layoutInflater, parent);
            return new RendererViewHolder<T>(renderer);
        }

        void ValidatePrototypeClass(Type prototypeClass)
        {
            if (prototypeClass == null)
            {
                throw new RendererBuilderNullTypeException(
                    "Your getPrototypeClass method implementation can't return a null class");
            }
        }

        /// <summary>
        /// Walks the whole list and returns null when the index is beyond the last prototype.
        /// </summary>
        Renderer<T> GetPrototypeByIndex(int prototypeIndex)
        {
            Renderer<T> renderer = null;
            int index = 0;
            foreach (var prototype in prototypes)
            {
                if (index == prototypeIndex)
                {
                    renderer = prototype;
                }

                index++;
            }

            return renderer;
        }

        int GetPrototypeIndex(T content)
        {
            var prototypeIndex = GetItemViewType(content);
            return prototypeIndex;
        }

        /// <summary>
        /// Matches exact runtime types and throws if no prototype has the requested type.
        /// </summary>
        int GetItemViewType(Type prototypeClass)
        {
            int itemViewType = -1;
            foreach (var prototype in prototypes)
            {
                if (prototype.GetType() == prototypeClass)
                {
                    itemViewType = GetPrototypeIndex(prototype);
                    break;
                }
            }

            if (itemViewType == -1)
            {
                throw new RendererBuilderNullItemViewTypeException(
                    "Review your RendererBuilder implementation, you are returning one prototype class not found in prototypes collection");
            }

            return itemViewType;
        }

        /// <summary>
        /// Returns the index of the first prototype with the same runtime type, or the list count
        /// if none matches.
        /// </summary>
        int GetPrototypeIndex(Renderer<T> renderer)
        {
            var index = 0;
            foreach (var prototype in prototypes)
            {
                if (prototype.GetType().Equals(renderer.GetType()))
                {
                    break;
                }
                index++;
            }

            return index;
        }

        /// <summary>
        /// The base version returns null, which makes GetItemViewType throw, so subclasses must
        /// override it.
        /// </summary>
        protected virtual Type GetPrototypeClass(T content)
        {
            return null;
        }

        /// <summary>
        /// Checks the view type, then the inflater, then the parent, and throws the first failure
        /// it finds.
        /// </summary>
        void ValidateAttributesToCreateANewRendererViewHolder()
        {
            if (viewType == -1)
            {
                throw new
                    RendererBuilderNullViewTypeException("RendererBuilder needs a view type to create a RendererViewHolder");
            }

            if (layoutInflater == null)
            {
                throw new
                    RendererBuilderNullLayoutInflaterException("RendererBuilder needs a LayoutInflater to create a RendererViewHolder");
            }

            if (parent == null)
            {
                throw new
                    RendererBuilderNullParentException("RendererBuilder needs a parent to create a RendererViewHolder");
            }
        }
    }
}
