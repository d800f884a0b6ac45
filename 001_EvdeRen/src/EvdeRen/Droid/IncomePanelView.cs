/*
 * Builds the income panel, tagged for income categories, with its own height, top and bottom
 * padding and themed background, laid out below the view whose id is Resource.Id.divider.
 */
using System;
using Ids = EvdeRen.Data.Ids;
using Android.Content;
using Android.Util;
using Android.Views;
using EvdeRen.Logic;
using Evderen.Services.CommonLogic.Enums;

namespace EvdeRen.Droid
{
	public class IncomePanelView : PanelView
	{
		#region Properties

		private bool _isActive = true;

		/// <summary>
		/// Setting IsActive also pushes the value into the item container, so the panel and
		/// container stay in step; the default is true.
		/// </summary>
		public bool IsActive
		{
			get { return _isActive; }
			set
			{
				_isActive = value;
				container.IsActive = _isActive;
			}
		}

		#endregion

		#region Ctor

		public IncomePanelView (IntPtr dnu, Android.Runtime.JniHandleOwnership jho) : base(dnu, jho)
		{
		}

		public IncomePanelView (Context context) : base(context) { Initialize(); }

		#endregion

		#region Methods

		private void Initialize()
		{
			container.ItemsType = CategoryType.Income;
			Id = Ids.IncomePanel;

			SetBackgroundColor (AttributeHelper.GetColorFromAttribute(Context, Resource.Attribute.shared_background_color));
			Height = MultipleScreens.IncomePanelHeight;
			SetPadding (0, MultipleScreens.IncomePanelPaddingTop, 0, MultipleScreens.IncomePanelPaddingBottom);
		}

		protected override LayoutParams GenerateLayoutParams ()
		{
			var layoutParams = base.GenerateLayoutParams();
			layoutParams.AddRule(LayoutRules.Below, Resource.Id.divider);
			return layoutParams;
		}

		#endregion
	}
}
