/*
 * Gives a RelativeLayout control over its own layout params: a desired height, top and bottom
 * margins and a list of relative rules live in fields, and changing any of them rebuilds
 * LayoutParameters through the virtual GenerateLayoutParams. Subclasses override that method to
 * add rules of their own, and the width is carried over from the params already set.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace EvdeRen.Droid
{
	public abstract class MarginableView : RelativeLayout
	{
		public MarginableView (IntPtr dnu, Android.Runtime.JniHandleOwnership jho) : base(dnu, jho)
		{
		}

		public MarginableView (Context context, IAttributeSet attrs) : base(context, attrs) { Initialize(); }

		public MarginableView (Context context) : base(context) { Initialize(); }

		#region Properties

		private float _height;

		/// <summary>
		/// Hides View.Height, so it returns the requested height rather than the measured one;
		/// reading Height through a View reference gives the measured value instead.
		/// </summary>
		public new int Height
		{
			get
			{
				return (int)_height;
			}
			set
			{
				_height = value;
				UpdateLayoutParams();
			}
		}

		private float _topMargin;

		public float TopMargin
		{
			get { return _topMargin; }
			set
			{
				_topMargin = value;
				UpdateLayoutParams();
			}
		}

		private float _bottomMargin;

		public float BottomMargin
		{
			get { return _bottomMargin; }
			set
			{
				_bottomMargin = value;
				UpdateLayoutParams();
			}
		}

		#endregion

		private void Initialize()
		{
			// Params must exist before UpdateLayoutParams runs, because GenerateLayoutParams reads
			// the current width and height from them.
			LayoutParameters = new ViewGroup.LayoutParams (ViewGroup.LayoutParams.MatchParent,
				base.Height);

			UpdateLayoutParams ();
		}

		#region Rule

		private class Rule
		{
			public int Anchor;

			public LayoutRules LayoutRule;
		}

		private List<Rule> _rules = new List<Rule>();

		public void AddRule (LayoutRules layoutRule)
		{
			AddRule (layoutRule, 0);
		}

		public void AddRule (LayoutRules layoutRule, int anchor)
		{
			_rules.Add (new Rule { Anchor = anchor, LayoutRule = layoutRule });
			UpdateLayoutParams();
		}

		#endregion

		public void UpdateLayoutParams ()
		{
			LayoutParameters = GenerateLayoutParams();
		}

		protected virtual LayoutParams GenerateLayoutParams ()
		{
			var layoutParams = new RelativeLayout.LayoutParams (
				LayoutParameters.Width,
				LayoutParameters.Height);

			layoutParams.Height = (int) _height;
			layoutParams.TopMargin = (int)_topMargin;
			layoutParams.BottomMargin = (int) _bottomMargin;

			foreach (var rule in _rules)
			{
				// Anchor 0 means no anchor, so the verb-only AddRule is used, as for
				// AlignParentBottom.
				if (rule.Anchor != 0)
				{
					layoutParams.AddRule (rule.LayoutRule, rule.Anchor);
				}
				else
				{
					layoutParams.AddRule (rule.LayoutRule);
				}
			}
			return layoutParams;
		}
	}
}
