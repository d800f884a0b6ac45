/*
 * Builds the account panel: it tags its item container as holding account categories, gives itself
 * the account panel id, a themed background and a fixed height, then adds a full-width shadow
 * layer and a 1 dp grey divider pinned to the bottom. Its layout params always place it below the
 * income panel, and UpdateShadowOnSmsPanelShow switches the shadow drawable when the sms panel
 * appears or hides.
 */
using System;
using Ids = EvdeRen.Data.Ids;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace EvdeRen.Droid
{
	public class AccountPanelView : PanelView
	{
		#region Ctor

		public AccountPanelView (IntPtr dnu, Android.Runtime.JniHandleOwnership jho) : base(dnu, jho)
		{
		}

		public AccountPanelView (Context context) : base(context) { Initialize(); }

		#endregion

		#region methods

		private void Initialize()
		{
			container.ItemsType = Evderen.Services.CommonLogic.Enums.CategoryType.Account;
			Id = Ids.AccountPanel;
			SetBackgroundColor (AttributeHelper.GetColorFromAttribute(Context, Resource.Attribute.homeScreenMainPanelBackgroundColor));
			// Setting Height rebuilds LayoutParameters through GenerateLayoutParams below, which
			// is where the Below rule gets added.
			Height = MultipleScreens.AccountPanelHeight;

			// create shadow
			_shadow = new FrameLayout (Context);
			_shadow.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			AddView (_shadow);

			// add divider in bottom of view
			var divider = new FrameLayout (Context);
			var divLayoutParams = new LayoutParams (LayoutParams.MatchParent, MultipleScreens.DpToPx (1f));
			divLayoutParams.AddRule (LayoutRules.AlignParentBottom);
			divider.LayoutParameters = divLayoutParams;
			divider.SetBackgroundColor (Color.Rgb (214, 214, 214)); // hardcoded color from design
			AddView (divider);
		}

		protected override LayoutParams GenerateLayoutParams()
		{
			var layoutParams = base.GenerateLayoutParams();
			layoutParams.AddRule(LayoutRules.Below, Ids.IncomePanel);
			return layoutParams;
		}

		private FrameLayout _shadow;

		/// <summary>
		/// _shadow exists only after Initialize, which only the Context constructor runs; true
		/// picks the drawable for a shown sms panel, false the one for a hidden panel.
		/// </summary>
		public void UpdateShadowOnSmsPanelShow(bool showing)
		{
			if (showing)
			{
				_shadow.SetBackgroundResource(Resource.Drawable.topshadow_on_sms_panel_show);
			}
			else
			{
				_shadow.SetBackgroundResource(Resource.Drawable.topshadow_on_sms_panel_hide);
			}
		}

		#endregion
	}
}
