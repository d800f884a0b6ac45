/*
 * Linear layout that acts as one checkable item. Setting Checked pushes the same state to every
 * checkable descendant and adds the checked state to the layout's own drawable state, so
 * state-dependent backgrounds change with it.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace EvdeRen.Droid
{
    public class CheckableLinearLayout : LinearLayout, ICheckable
    {
        static readonly int[] CHECKED_STATE_SET = { Android.Resource.Attribute.StateChecked };
        bool _checked;

        public CheckableLinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public CheckableLinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public bool Checked
        {
            get { return _checked; }
            set
            {
                _checked = value;
                // The value is copied down even when it has not changed. RefreshDrawableState then
                // makes the drawables pick up the new state.
                foreach (var checkable in FindCheckableChilds(this))
                {
                    checkable.Checked = value;
                }
                RefreshDrawableState();
            }
        }

        public void Toggle()
        {
            Checked = !_checked;
        }

        /// <summary>
        /// Depth-first search: a checkable child is returned without looking inside it, while any
        /// other view group is searched recursively. For example, a CheckBox inside a nested
        /// LinearLayout is found.
        /// </summary>
        static IEnumerable<ICheckable> FindCheckableChilds(ViewGroup group)
        {
            for (int i = 0; i < group.ChildCount; i++)
            {
                var child = group.GetChildAt(i);
                if (child is ICheckable checkable)
                {
                    yield return checkable;
                }
                else if (child is ViewGroup childGroup)
                {
                    foreach (var nested in FindCheckableChilds(childGroup))
                    {
                        yield return nested;
                    }
                }
            }
        }

        protected override int[] OnCreateDrawableState(int extraSpace)
        {
            // One extra slot is requested so MergeDrawableStates has room to append the checked
            // state.
            int[] drawableState = base.OnCreateDrawableState(extraSpace + 1);
            if (_checked) MergeDrawableStates(drawableState, CHECKED_STATE_SET);
            return drawableState;
        }
    }
}
