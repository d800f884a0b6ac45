/*
 * Builds the expense panel, tagged for expense categories and laid out below the account panel;
 * after every content update it recomputes its height from whether the income panel is minimized.
 */
using System;
using Ids = EvdeRen.Data.Ids;
using Android.Content;
using Android.Util;
using Android.Widget;
using EvdeRen.Logic;
using Evderen.Services.CommonLogic.Enums;
using Debug = System.Diagnostics.Debug;

namespace EvdeRen.Droid
{
	public class ExpensePanelView : PanelView
	{
		#region Ctor

		public ExpensePanelView (IntPtr dnu, Android.Runtime.JniHandleOwnership jho) : base(dnu, jho)
		{
		}

		public ExpensePanelView (Context context) : base(context)
		{
			Initialize();
		}

		#endregion

		private void Initialize()
		{
			UpdateLayoutParams();
			container.ItemsType = CategoryType.Expense;
			Id = Ids.ExpensePanel;
			SetBackgroundResource(Resource.Drawable.rectangle_divider_border_top);
		}

		protected override LayoutParams GenerateLayoutParams()
		{
			var layoutParams = base.GenerateLayoutParams();
			layoutParams.AddRule(LayoutRules.Below, Ids.AccountPanel);
			return layoutParams;
		}

		public override void Update(bool rearrangeOnly, int linesCount = -1, bool afterActionExpand = false)
		{
			base.Update(rearrangeOnly, linesCount, afterActionExpand);
			Console.WriteLine($" ExpensePanelView :: Update LinesCountLastUsedForUpdae = { linesCountLastUsedForUpdate}");

			// Height grows by one panel row when the income panel is minimized: with PanelHeight
			// 100 px and 2 dp at 2 px, that is 402 px against 302 px; assigning Height also
			// rebuilds the layout params.
			Height = MultipleScreens.PanelHeight * ( IoCContainer.Container.Resolve<ISettingsService>().IncomePanelMinimized ? 4 : 3) + MultipleScreens.DpToPx(2f);
		}
	}
}
