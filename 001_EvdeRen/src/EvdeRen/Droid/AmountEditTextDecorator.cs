/*
 * Trims an amount field so it keeps at most two digits after the first dot. It does this on every
 * text change, and currAmountText holds the last trimmed value.
 */
using System;
using Android.Text;
using Android.Widget;

namespace EvdeRen.Droid
{
	public class AmountEditTextDecorator
	{
		private string currAmountText;

		public AmountEditTextDecorator (EditText editText)
		{
			editText.TextChanged += AmountChangeListener;
		}

		private void AmountChangeListener(object sender, TextChangedEventArgs evA)
		{
			var amountText = evA.Text.ToString ();
			EditText et = (EditText)sender;

			// For "12.345" the dot is at 2 and the length is 6, so 2 <= 3 and the text becomes
			// "12.34". Writing et.Text fires TextChanged again, and the inequality check ends that
			// repeat.
			if (amountText != currAmountText && 
				amountText.IndexOf (".") >= 0 && amountText.IndexOf (".") <= amountText.Length - 3) {
				int selectionStart = et.SelectionStart;
				currAmountText = amountText.Substring (0, amountText.IndexOf (".") + 3);
				et.Text = currAmountText;
				et.SetSelection (Math.Min (selectionStart, et.Text.Length));
			} 
		}
	}
}
