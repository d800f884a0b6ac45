/*
 * Drag-capable touch behaviour for a category coin. On release it logs analytics events according
 * to the category and then opens the transaction feed for that category. RemoveImageViews and
 * AddImageViews choose their animations by category type. Budget and bill coins also slide the
 * progress image down, bank coins do nothing, and every other type slides the coin and icon right.
 * Every non-bank case also swaps the holder background through SetCoinBackground, which changes it
 * only while the Halloween sale interface is available.
 */
using Android.Content;
using Android.Views;
using EvdeRen.Logic;
using Logic.HalloweenSale;

namespace EvdeRen.Droid
{
	public class CoinStandartTouchBehavior : BaseMoveableCoinTouchBehavior
	{
		public CoinStandartTouchBehavior(CoinView coinView)
			: base(coinView)
		{ }

		protected override void OnTouchUp()
		{
		    // The parent item view must be a CategoryItemView or this cast throws. The three
		    // checks are independent, so an account-type budget category logs both OpenAccount and
		    // OpenBudget.
		    Data.Category category = ((CategoryItemView) CoinView.FindParentItemView()).Category;
            if(category.IsAccountType)
                IoCContainer.Container.Resolve<IAnalyticsService>().LogEvent(AnalyticEventEnum.OpenAccount);                
		    if(category.CategoryType == Evderen.Services.CommonLogic.Enums.CategoryType.Budget)
                IoCContainer.Container.Resolve<IAnalyticsService>().LogEvent(AnalyticEventEnum.OpenBudget);             
		    if (category.CategoryType == Evderen.Services.CommonLogic.Enums.CategoryType.Bill)
                IoCContainer.Container.Resolve<IAnalyticsService>().LogEvent(AnalyticEventEnum.OpenBill);
			OpenTransactionsList();
		}

		/// <summary>
		/// The remove flag is true here, and ms defaults to 0x64, which is 100 ms. The budget case
		/// passes a fixed 10 to both AnimateCoin calls, so only its icon follows ms.
		/// </summary>
		protected override void RemoveImageViews(int ms = 0x64)
		{
			// The cast goes to CoinView and then `as` CoinViewWithIcon. For any other view type
			// this yields null, and reading Category throws.
			var type = ((CoinView) CoinView as CoinViewWithIcon).Category.CategoryType;
			switch (type)
			{
			case Evderen.Services.CommonLogic.Enums.CategoryType.Budget:
				AnimateCoin(((CoinView) CoinView as CoinView).ImageProgress, true, AnimationDirection.Down, 10, (CoinView as CoinView).ProgressYOriginal);
				AnimateCoin(CoinView.ImageCoin, true, AnimationDirection.Right, 10);
				AnimateIcon(((CoinView)CoinView as CoinViewWithIcon).ImageIcon, true, AnimationDirection.Right, ms);
                // With top true this picks the top holder drawable. The bill case passes false and
                // gets the top_down drawable.
                SetCoinBackground(true, false);
				break;

			case Evderen.Services.CommonLogic.Enums.CategoryType.Bill:
				AnimateCoin(((CoinView)CoinView as CoinView).ImageProgress, true, AnimationDirection.Down, ms, (CoinView as CoinView).ProgressYOriginal);
				AnimateCoin(((CoinView)CoinView as CoinViewWithIcon).ImageIcon, true, AnimationDirection.Down, ms);
			    SetCoinBackground(false, false);			
				break;

			// Bank coins are not animated and keep their current background.
			case Evderen.Services.CommonLogic.Enums.CategoryType.Bank:
				break;

			default:
				AnimateCoin(CoinView.ImageCoin, true, AnimationDirection.Right, ms);
				AnimateIcon(((CoinView)CoinView as CoinViewWithIcon).ImageIcon, true, AnimationDirection.Right, ms);
                SetCoinBackground(true, false);
				break;
			}
		}

		/// <summary>
		/// This mirrors RemoveImageViews on the same views with the remove flag false. Each
		/// non-bank case resets the background to the plain standard holder by passing adding as
		/// true.
		/// </summary>
		protected override void AddImageViews(int ms)
		{
			var type = ((CoinView)CoinView as CoinViewWithIcon).Category.CategoryType;
			switch (type)
			{
			case Evderen.Services.CommonLogic.Enums.CategoryType.Budget:
				AnimateCoin(CoinView.ImageCoin, false, AnimationDirection.Right, ms);
				AnimateCoin(((CoinView)CoinView as CoinView).ImageProgress, false, AnimationDirection.Down, ms, (CoinView as CoinView).ProgressYOriginal);
				AnimateIcon(((CoinView)CoinView as CoinViewWithIcon).ImageIcon, false, AnimationDirection.Right, ms);
                SetCoinBackground(false, true);
				break;

			case Evderen.Services.CommonLogic.Enums.CategoryType.Bill:
                AnimateCoin(((CoinView)CoinView as CoinView).ImageProgress, false, AnimationDirection.Down, ms, (CoinView as CoinView).ProgressYOriginal);
				SetCoinBackground(false, true);
				AnimateIcon(((CoinView)CoinView as CoinViewWithIcon).ImageIcon, false, AnimationDirection.Down, ms);
				break;

			case Evderen.Services.CommonLogic.Enums.CategoryType.Bank:
				break;

			default:
				AnimateCoin(CoinView.ImageCoin, false, AnimationDirection.Right, ms);
				AnimateIcon(((CoinView)CoinView as CoinViewWithIcon).ImageIcon, false, AnimationDirection.Right, ms);
                SetCoinBackground(false, true);
				break;
			}
		}

	    /// <summary>
	    /// When adding is true, top is ignored. For example, top true with adding false gives
	    /// coin_holder_standard_top, and top false gives coin_holder_standard_top_down. If the sale
	    /// interface is unavailable, the background is left untouched.
	    /// </summary>
	    private void SetCoinBackground(bool top, bool adding)
	    {
            var halloweenSaleManager = IoCContainer.Container.Resolve<IHalloweenSaleManager>();
	        if (halloweenSaleManager.InterfaceAvailable)
	        {
	            if (adding)
	            {
	                CoinView.SetBackgroundResource(Resource.Drawable.coin_holder_standard);
	            }
	            else
	            {
	                CoinView.SetBackgroundResource(top ? Resource.Drawable.coin_holder_standard_top : Resource.Drawable.coin_holder_standard_top_down);
	            }
	        }
	    }


        /// <summary>
        /// The category name goes in as the feed title and the category Uid under its own extra
        /// key. The activity is started from MainScreenActivity.Current rather than from the coin's
        /// context.
        /// </summary>
        private void OpenTransactionsList()
        {
            Intent intent = new Intent(CoinView.Context, typeof(FeedActivity));
            CategoryItemView cView = (CategoryItemView)CoinView.FindParentItemView();
            intent.PutExtra("FeedActivityTitle", cView.Category.Name);
            intent.PutExtra("TransactionsListExtra_CategoryUid", cView.Category.Uid);
            MainScreenActivity.Current.StartActivity(intent);
        }   
	}
}
