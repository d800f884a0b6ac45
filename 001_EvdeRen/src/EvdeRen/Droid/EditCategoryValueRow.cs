/*
 * Provides a reusable row view that inflates its own layout of header and value texts plus a lock
 * icon, and exposes the two texts as properties. Every constructor, including the one used when
 * the runtime wraps an existing Java object, runs Initialize, so the inner views are found before
 * any property is used.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace EvdeRen.Droid
{
    public class EditCategoryValueRow : RelativeLayout
    {
        public string Header
        {
            get { return _headerTextView.Text; }
            set { _headerTextView.Text = value; }
        }

        public string Value
        {
            get { return _valueTextView.Text; }
            set { _valueTextView.Text = value; }
        }

        /// <summary>
        /// Gone rather than invisible, so a hidden lock takes no space.
        /// </summary>
        public void UpdateLockIconVisibility(bool visible)
        {
            _lockView.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
        }

        public EditCategoryValueRow(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }
        public EditCategoryValueRow(Context context) : base(context)
        {
            Initialize();
        }

        public EditCategoryValueRow(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public EditCategoryValueRow(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        /// <summary>
        /// Inflating with attachToRoot true makes the layout's views children of this row, so
        /// FindViewById below can reach them.
        /// </summary>
        private void Initialize()
        {
            ((LayoutInflater) Context.GetSystemService(Context.LayoutInflaterService))
                .Inflate(Resource.Layout.EditCategoryValueRowLayout, this, true);

            _headerTextView = FindViewById<TextView>(Resource.Id.headerText);
            _valueTextView = FindViewById<TextView>(Resource.Id.valueText);
            _lockView = FindViewById<ImageView>(Resource.Id.png_lockIcon);
            // Both texts share the Roboto Regular typeface; the ripple listener handles touches on
            // the whole row.
            _headerTextView.Typeface = _valueTextView.Typeface = TypeFaces.GetTypeFace(Context, "Roboto-Regular.ttf");
            SetOnTouchListener(new RippleOnTouchListener());
        }

        private TextView _headerTextView;
        private TextView _valueTextView;
        private ImageView _iconView;
        private LinearLayout _separator;
        private ImageView _lockView;
    }
}
