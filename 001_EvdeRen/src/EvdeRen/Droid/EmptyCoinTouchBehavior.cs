/*
 * Do-nothing coin touch behaviour. Touches are logged and never consumed, and the open, close and
 * take-out hooks are empty, so the coin stays put.
 */
using System;
using Android.Views;

namespace EvdeRen.Droid
{
	public class EmptyCoinTouchBehavior : ICoinTouchBehavior
	{
		private BaseCoinView _coinView;

		public EmptyCoinTouchBehavior(BaseCoinView coinView)
		{
			_coinView = coinView;
		}

        public bool OnTouchEvent(MotionEvent e)
		{
		    Console.WriteLine(" TROLOLOL EMPTY TOUCH BEHAVIOR ");
			return false;
		}

		public void OpenWhenCoinOver() { }

		public void CloseWhenCoinOut(int ms = 0x64) { }

		public void TakeCoinOut(bool isCoinOut, int ms = 0x64) { }
	}
}
