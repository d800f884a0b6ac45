/*
 * Treats a RelativeLayout as one checkable list item and pushes its checked and pressed state down
 * to the checkable views nested inside it. The first time Checked is set while nothing has been
 * collected yet, it walks the child tree and caches every leaf view that implements ICheckable.
 * Later sets reuse that cache. After each set it refreshes its drawable state, so
 * OnCreateDrawableState can add the checked state for a state-based background.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Widget;
using Android.Views;
using Android.Content;
using Android.Util;
using Java.Interop;
using Android.Runtime;

namespace EvdeRen.Droid
{
    public class CheckableRelativeLayout : RelativeLayout, ICheckable
    {
        /// <summary>
        /// A one-entry state array that is merged into the layout's drawable state while _checked
        /// is true.
        /// </summary>
        static readonly int[] CHECKED_STATE_SET = { Android.Resource.Attribute.StateChecked };
        bool _checked;
        /// <summary>
        /// Filled lazily by FindCheckableViews. Once it is non-empty it is not rebuilt, so children
        /// added after the first Checked set are not included.
        /// </summary>
        List<ICheckable> _checkableList = new List<ICheckable>();

        /// <summary>
        /// Constructor used by the Xamarin runtime to wrap an existing Java object.
        /// </summary>
        public CheckableRelativeLayout(IntPtr javaReference, JniHandleOwnership transfer)
                : base(javaReference, transfer)
        {
            Initialize();


        }
        public CheckableRelativeLayout(Context context) : base(context)
        {
            Initialize();
        }
        public CheckableRelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }
        public CheckableRelativeLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();

        }

        void Initialize()
        {


        }


        /// <summary>
        /// Replaces the default dispatch. Only cached checkable children that opt in through
        /// DuplicateParentStateEnabled receive the pressed state.
        /// </summary>
        protected override void DispatchSetPressed(bool pressed)
        {
            for (int i = 0; i < _checkableList.Count; i++)
            {
                var v = _checkableList[i] as View;
                if (v.DuplicateParentStateEnabled)
                {
                    v.Pressed = pressed;
                }
            }
        }

        /// <summary>
        /// Depth-first walk. ViewGroups are recursed into but never added themselves, even if
        /// checkable. For layout &gt; LinearLayout &gt; RadioButton, only the RadioButton is added.
        /// </summary>
        void FindCheckableChilds(View v)
        {
            if (v is ViewGroup)
            {
                int cCount = (v as ViewGroup).ChildCount;

                if (cCount == 0)
                    return;


                for (int j = 0; j < cCount; j++)
                {
                    FindCheckableChilds((v as ViewGroup).GetChildAt(j));
                }
            }
            else
            {
                if (v is ICheckable)
                {
                    _checkableList.Add((ICheckable)v);
                }
            }
        }

        void FindCheckableViews()
        {
            for (int i = 0; i < ChildCount; i++)
            {
                var v = GetChildAt(i);
                FindCheckableChilds(v);
            }
        }

        #region ICheckable implementation

        public bool Checked
        {
            get
            {
                return this._checked;
            }
            set
            {
                this._checked = value;
                // Discovery runs only while the cache is empty, normally on the first set.
                if (_checkableList.Count == 0)
                {
                    FindCheckableViews();
                }

                Console.WriteLine(string.Format(" ********* CheckableRelativeLayout :: FindCheckableViews List Count={0}", _checkableList.Count));

                foreach (var ch in _checkableList)
                {
                    ch.Checked = value;
                }

                // Makes the framework call OnCreateDrawableState, so the background reflects the
                // new value.
                this.RefreshDrawableState();
            }
        }


        public void Toggle()
        {
            // Goes through the property so that the children and the drawable state update as
            // well.
            Checked = !_checked;
        }


        #endregion

        protected override int[] OnCreateDrawableState(int extraSpace)
        {
            // Asks for one extra slot so that the checked state can be merged in without
            // overflowing.
            int[] drawableState = base.OnCreateDrawableState(extraSpace + 1);
            if (_checked) MergeDrawableStates(drawableState, CHECKED_STATE_SET);
            return drawableState;
        }


    }
}
