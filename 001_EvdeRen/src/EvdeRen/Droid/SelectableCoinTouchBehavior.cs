/*
 * Coin touch behaviour that reacts only to a finger lift, running the assignable OnTouchUp action.
 * It never consumes an event, and its coin movement hooks do nothing.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace EvdeRen.Droid
{
	public class SelectableCoinTouchBehavior : ICoinTouchBehavior
	{
		protected BaseCoinView CoinView;

		/// <summary>
		/// This starts as an empty action so Invoke has a target. Assigning null would make the
		/// next finger lift throw.
		/// </summary>
		public Action OnTouchUp = () => { };

		public SelectableCoinTouchBehavior(BaseCoinView coinView)
		{
			CoinView = coinView;
		}

		public virtual bool OnTouchEvent(MotionEvent e)
		{
			if (e.Action ==  MotionEventActions.Up)
			{
                Console.WriteLine(" *************** SelectableCoinTouchBehavior :: OnTouchUp");
				OnTouchUp.Invoke();
				return false;
			}
			return false;
		}

		public void OpenWhenCoinOver() { }

		public void CloseWhenCoinOut(int ms = 0x64) { }

		public void TakeCoinOut(bool isCoinOut, int ms = 0x64) { }

	}
}
