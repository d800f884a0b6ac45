/*
 * A settings row inflated from SettingsValueView showing an icon, a header, a value and an
 * optional lock icon above a separator, with a ripple touch listener. Header and Value read and
 * write the text views directly.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace EvdeRen.Droid
{
	public class SettingsValueRow : LinearLayout
	{
		private ImageView _iconView;
		private TextView _headerTextView;
		private TextView _valueTextView;
		private ImageView _lockView;
		private LinearLayout _separator;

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

		public SettingsValueRow(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public SettingsValueRow(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			// Only this constructor runs Initialize, which fills every view field that the other
			// members use.
			Initialize();
		}

		public void SetIcon(int drawableId)
		{
			_iconView.SetImageResource(drawableId);
		}

		public void HideSeparator()
		{
			_separator.Visibility = ViewStates.Gone;
		}

		public void UpdateLockIconVisibility(bool visible)
		{
			// Hiding uses Gone, so the lock takes no room in the row.
			_lockView.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
		}

		void Initialize()
		{
			var inflater = (LayoutInflater) Context.GetSystemService(Context.LayoutInflaterService);
			// Inflating with this as root attaches the layout's views to the row, so FindViewById
			// then finds them.
			inflater.Inflate(Resource.Layout.SettingsValueView, this);
			_iconView = FindViewById<ImageView>(Resource.Id.iconView);
			_headerTextView = FindViewById<TextView>(Resource.Id.headerTextView);
			_headerTextView.Typeface = TypeFaces.GetTypeFace(Context, "Roboto-Regular.ttf");
			_valueTextView = FindViewById<TextView>(Resource.Id.valueTextView);
			_lockView = FindViewById<ImageView>(Resource.Id.lockView);
			_separator = FindViewById<LinearLayout>(Resource.Id.separator);
			this.SetOnTouchListener(new RippleOnTouchListener());
		}
	}
}
