/*
 * Wraps the platform date picker dialog so the chosen date is kept in its own fields and reported
 * when the dialog is dismissed. OnDateChanged clamps and stores each picker change, and OnClick
 * marks a positive-button press. Dismiss uses that mark to raise DateChosen or DateCancel. Months
 * are held 0-based, as the picker uses them, and become 1-based DateTime months only when an event
 * fires.
 */
using System;
using Android.App;
using Android.Content;
using Android.Widget;

namespace EvdeRen.Droid
{
	public class FixedDatePickerDialog : DatePickerDialog {
		private const int SetButtonWhich = -1;

		public delegate void MyDatePickerDialogEvent(DateTime date);

		private bool _callDateChosen = false;

		private int _d;
		private int _m;
		private int _y;

		/// <summary>
		/// Both events start with an empty handler, so invoking them never needs a null check.
		/// </summary>
		public event MyDatePickerDialogEvent DateChosen = delegate { };
		public event MyDatePickerDialogEvent DateCancel = delegate { };

		public FixedDatePickerDialog(Context context, DateTime date) : base(context, (sender, e) => { }, date.Year, date.Month - 1, date.Day)
		{
			this._d = date.Day;
			this._m = date.Month - 1;
			this._y = date.Year;
		}

		public FixedDatePickerDialog(Context context, int y, int m, int d) : base(context, (sender, e) => { }, y, m, d)
		{
			_d = d;
			_m = m;
			_y = y;
		}

		public override void OnDateChanged(DatePicker view, int year, int month, int day)
		{
			// February 2023 arrives as month 1; DaysInMonth(2023, 2) is 28, so a day of 31 becomes
			// 28.
			var numDaysInMonth = DateTime.DaysInMonth(year, month + 1); // + 1 because Month will be from 0-11
			if (day > numDaysInMonth) 
				day = numDaysInMonth;
			_d = day;
			_m = month;
			_y = year;
			Console.WriteLine ("OnDateChanged {0} {1} {2}", _y, _m, _d);
			// Re-initialising the picker shows the clamped values and keeps this dialog as its
			// change listener.
			view.Init (_y, _m, _d, this);
		}

		public override void OnClick(IDialogInterface dialog, int which)
		{
			if (which == (int)DialogButtonType.Positive)
			{
				// Only the positive button sets the flag; any other button leaves it false, so
				// Dismiss raises DateCancel.
				_callDateChosen = true;
			}

			base.OnClick(dialog, which);
		}

		public override void Dismiss()
		{
			if (_callDateChosen)
				FireDateChosen();
			else
				FireDateCancel();
			
			base.Dismiss ();
		}

		private void FireDateChosen()
		{
			this.DateChosen(new DateTime(_y, _m + 1, _d));
		}

		private void FireDateCancel()
		{
			this.DateCancel(new DateTime(_y, _m + 1, _d));
		}
	}

}
