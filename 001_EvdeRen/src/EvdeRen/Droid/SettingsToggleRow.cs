/*
 * Compound settings row that inflates its own layout: an icon, a header, a switch, a separator, a
 * lock icon and a checkable area, each with a small setter. The checked state is read and written
 * through the checkable layout, while a change on the switch raises ToggleClick. Each constructor
 * that takes a Context runs Initialize. Initialize must run before any member touches the child
 * views.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;

namespace EvdeRen.Droid
{
	public class SettingsToggleRow : LinearLayout
	{
		private ImageView _iconView;
		private TextView _headerTextView;
		
		private SwitchCompat _switch;
		
		private LinearLayout _separator;
		private CheckableRelativeLayout _checkableLayout;

		private ImageView _lockView;
		private RelativeLayout _textLayout;

		public string Header
		{
			get { return _headerTextView.Text; }
			set { _headerTextView.Text = value; }
		}

		public void SetIcon(int drawableId)
		{
			_iconView.SetImageResource(drawableId);
		}

		public void SetIconVisibility(bool visible)
		{
			// The text keeps a 16 dp left padding whether the icon ends up shown or hidden.
			_textLayout.SetPadding(MultipleScreens.DpToPx(16), 0, 0, 0);
			_iconView.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
		}

		public bool Checked
		{
			// Backed by the checkable layout, not by the switch.
			get { return _checkableLayout.Checked; }
			set { _checkableLayout.Checked = value; }
		}

		public void SetSwitchVisibility(bool visible)
		{
			_switch.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
		}

		public void HideSeparator()
		{
			_separator.Visibility = ViewStates.Gone;
		}
		
		public void Toggle()
		{
		    _checkableLayout.Toggle();
		}

		/// <summary>
		/// Starts with an empty handler, so raising the event needs no null check even with no
		/// subscribers.
		/// </summary>
		public event Action ToggleClick = delegate { };

		/// <summary>
		/// Used when wrapping an existing Java object. This path skips Initialize, so the child
		/// view fields stay null here.
		/// </summary>
		public SettingsToggleRow(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public SettingsToggleRow(Context context) : base(context)
		{
			Initialize();
		}

		public SettingsToggleRow(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		public SettingsToggleRow(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		public void UpdateLockIconVisibility(bool visible)
		{
			_lockView.Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
		}

		void Initialize()
		{
			var inflater = (LayoutInflater) Context.GetSystemService(Context.LayoutInflaterService);
			// Inflating with this row as the root attaches the layout's views to the row, which
			// lets the FindViewById calls below find them.
			inflater.Inflate(Resource.Layout.SettingsToggleView, this);
			_iconView = FindViewById<ImageView>(Resource.Id.iconView);
			_headerTextView = FindViewById<TextView>(Resource.Id.headerTextView);
			_headerTextView.Typeface = TypeFaces.GetTypeFace(Context, "Roboto-Regular.ttf");
			_switch = FindViewById<SwitchCompat>(Resource.Id.@switch);
			// Every switch change raises ToggleClick through OnCheckedChange.
			_switch.CheckedChange += OnCheckedChange;
			_separator = FindViewById<LinearLayout>(Resource.Id.separator);
			_checkableLayout = FindViewById<CheckableRelativeLayout>(Resource.Id.checkbox_layout);
			_lockView = FindViewById<ImageView>(Resource.Id.lockView);
			_textLayout = FindViewById<RelativeLayout>(Resource.Id.textLayout);
			this.SetOnTouchListener(new RippleOnTouchListener());
		}

		void OnCheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
		{
			// Writes the row header to the console before raising ToggleClick.
			Console.WriteLine ("********** OnCheckedChange {0}", this.Header);
			this.ToggleClick ();
		}
	}
}
