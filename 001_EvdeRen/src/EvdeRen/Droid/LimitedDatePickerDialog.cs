/*
 * Adds an upper bound to the date picker. Once SetMaxDate has set all three values, each change is
 * capped here before the base class clamps and stores it.
 */
using System;
using Android.App;
using Android.Content;
using Android.Widget;

namespace EvdeRen.Droid
{
	public class LimitedDatePickerDialog : FixedDatePickerDialog {
		private int _maxYear = -1;
		private int _maxMonth = -1;
		private int _maxDay = -1;

		public LimitedDatePickerDialog(Context context, int y, int m, int d) : base(context, y, m, d)
		{
		}

		public LimitedDatePickerDialog(Context context, DateTime date) : base(context, date)
		{
		}

		/// <summary>
		/// maxMonth is compared with the picker's 0-based month.
		/// </summary>
		public void SetMaxDate(int maxYear, int maxMonth, int maxDay)
		{
			this._maxYear = maxYear;
			this._maxMonth = maxMonth;
			this._maxDay = maxDay;
		}

		public override void OnDateChanged(DatePicker view, int year, int month, int day)
		{
			// Any field still at -1 means no limit has been set.
			if (_maxYear == -1 || _maxMonth == -1 || _maxDay == -1) {
				base.OnDateChanged(view, year, month, day);
				return;
			}
			// With a maximum of 2024, 5, 10, a change to 2025, 7, 20 becomes 2024, 5, 10. A change
			// to 2025, 2, 20 becomes 2024, 2, 20, because only the year is over.
			if (year >= _maxYear) { 
				year = _maxYear;
				if (month >= _maxMonth) {
					month = _maxMonth;
					if (day > _maxDay) {
						day = _maxDay;
					}
				}
			}
			base.OnDateChanged(view, year, month, day);
		}
	}
}
