/*
 * Holds the amount typed on the widget's calculator keys as a string. Digits are appended, a
 * decimal separator is added at most once, and backspace drops the last character. The done button
 * runs AddTransaction and then clears the amount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using EvdeRen.Data;
using EvdeRen.Data.Common;
using static EvdeRen.Data.Text;
using EvdeRen.Logic;
using EvdeRen.Logic.Categories;
using EvdeRen.Logic.Services;
using Evderen.Services.CommonLogic.Transactions;
using Color = Android.Graphics.Color;

namespace EvdeRen.Droid.Widget
{
	public class AndroidWidgetManager : IAndroidWidgetManager
	{
		private const string AmountWidgetKey = "AmountWidgetKey";
		private readonly ISettingsStorage SettingsStorage;
		private string amount;

		public AndroidWidgetManager(ISettingsStorage settingsStorage)
		{
			SettingsStorage = settingsStorage;
			amount = String.Empty;
		}

		public void HandleCalcBtn(CalcAction calcAction)
		{
			// The separator comes from the current number format, so the string matches that
			// culture's notation.
			string separator = CurrentNumberFormat.NumberDecimalSeparator;

			switch (calcAction)
			{
				case CalcAction.Comma:
					if (amount.IndexOf(separator) == -1)
					{
						amount += separator;
					}
					break;
				case CalcAction.Backspace:
					if (amount.Length > 0)
					{
						// Backspace on an empty amount does nothing.
						amount = amount.Remove(amount.Length - 1);
					}
					break;
				default:
					// Any other action appends its numeric enum value as text.
					amount += ((int)calcAction).ToString();
					break;
			}
		}

		public string GetCurrentAmount()
		{
			return amount;
		}

		public void HandleDoneBtn(Context context)
		{
			AddTransaction(context);
			// The amount is cleared only after AddTransaction returns, so an exception there keeps
			// the typed value.
			amount = string.Empty;
		}

		private void AddTransaction(Context context)
		{
			var cats = IoCContainer.Container.Resolve<ICategoryService>().GetAll(false, true);
			var outcomeCats = cats.Where(cat => cat.IsAccountType).ToList();
			var incomingCats = cats.Where(cat => cat.IsExpenseType).ToList();
			var account = outcomeCats[0];
			var category = incomingCats[0];
		}
	}
}
