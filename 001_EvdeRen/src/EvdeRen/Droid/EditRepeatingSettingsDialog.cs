/*
 * Lets the user choose how a repeating transaction recurs: a period unit (days, weeks, months,
 * years) on one NumberPicker, a count on a second one, and for weeks the days of the week.
 * NewInstance stores the initial period, count, days and button labels in Arguments, and OnCreate
 * reads them into fields. OnCreateDialog builds the pickers and seven day checkboxes and wires the
 * buttons. Positive packs the picker values and the checked days into
 * EditRepeatingSettingsActionArgs, raises Callback and then dismisses. Negative raises Callback
 * with null args.
 */
using System;
using Android.App;
using AndroidX.Fragment.App;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Graphics;
using Android.Util;
using Android.Text;
using Android.Content.Res;
using System.Linq;
using EvdeRen.Logic;
using EvdeRen.Data.Repositories;
using EvdeRen.Data.Helpers;
using EvdeRen.Data.Transactions;
using RepeatingTransactions = EvdeRen.Data.Transactions.RepeatingTransactions;

namespace EvdeRen.Droid
    {
    /// <summary>
    /// Immutable result passed to Callback when the positive button is pressed.
    /// </summary>
    public class EditRepeatingSettingsActionArgs
        {
        public RepeatingTransactions.RepeatingPeriod RepeatingPeriod
            {
            get; private set; 
            }

        public int RepeatingCount
            {
            get; private set; 
            }

        /// <summary>
        /// The days checked at confirm time, in DayOfWeekHelper.GetDaysInWeek order. It may be
        /// empty, and it is filled even when the period is not Weeks.
        /// </summary>
        public DayOfWeek[] RepeatingDays
            {
            get; private set;
            }

        public EditRepeatingSettingsActionArgs(RepeatingTransactions.RepeatingPeriod repeatingPeriod, int repeatingCount, DayOfWeek[] repeatingDays)
          {
          this.RepeatingPeriod = repeatingPeriod;
          this.RepeatingCount = repeatingCount;
          this.RepeatingDays = repeatingDays;
          }
        }

    public class EditRepeatingSettingsDialog : AndroidX.Fragment.App.DialogFragment
    {
        RepeatingTransactions.RepeatingPeriod repeatingPeriod;
        int repeatingCount;
        string positiveBtnText;
        string negativeBtnText;
        int[] repeatingDays;

        public event Action<ActionButtonEnum, EditRepeatingSettingsActionArgs> Callback = (ActionButtonEnum b, EditRepeatingSettingsActionArgs c) => { };
        /// <summary>
        /// repeatingFrequency is stored under "repeating_frequency" and read back as the count. The
        /// period is stored as its int value and cast back in OnCreate.
        /// </summary>
        public static EditRepeatingSettingsDialog NewInstance(RepeatingTransactions.RepeatingPeriod repeatingPeriod, int[] repeatingDays, int repeatingFrequency, string negativeBtn, string positiveBtn)
        {
            var f = new EditRepeatingSettingsDialog();
            Bundle args = new Bundle();
            args.PutString("dialog_positive_btn", positiveBtn);
            args.PutString("dialog_negative_btn", negativeBtn);
            args.PutInt("repeating_frequency", repeatingFrequency);
            args.PutInt("repeating_period", (int)repeatingPeriod);
            args.PutIntArray("repeating_days", repeatingDays);
            f.Arguments = args;
            return f;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            repeatingPeriod = (RepeatingTransactions.RepeatingPeriod)Arguments.GetInt("repeating_period");
            repeatingCount = Arguments.GetInt("repeating_frequency");
            positiveBtnText = Arguments.GetString("dialog_positive_btn");
            negativeBtnText = Arguments.GetString("dialog_negative_btn");
            // May be null when NewInstance received null; HasRepeatingDays treats that like an
            // empty array.
            repeatingDays = Arguments.GetIntArray("repeating_days");
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Always cancellable by an outside touch. There is no OnCancel override, so such a
            // cancel raises no Callback.
            Dialog.SetCanceledOnTouchOutside(true);
            return base.OnCreateView(inflater, container, savedInstanceState);
        }


        // The system calls this only when creating the layout in a dialog.
        public override Android.App.Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var v = Activity.LayoutInflater.Inflate(Resource.Layout.dialog_brite_group_repeating_settings, null);
            var countPicker = v.FindViewById<NumberPicker>(Resource.Id.repeating_count);
            var recurrencyPicker = v.FindViewById<NumberPicker>(Resource.Id.repeating_type);
            LinearLayout dayOfWeeksCotnainer = v.FindViewById<LinearLayout>(Resource.Id.container_daysOfWeek);
            // Invisible rather than Gone keeps the day row's space in the layout while it is
            // hidden.
            dayOfWeeksCotnainer.Visibility = repeatingPeriod == RepeatingTransactions.RepeatingPeriod.Weeks ? ViewStates.Visible : ViewStates.Invisible;

            ChangePickerDividerColor(countPicker);
            ChangePickerDividerColor(recurrencyPicker);

            SetupPicker(countPicker, recurrencyPicker, repeatingPeriod, repeatingCount);
            // Changing the unit resets the count to 1, because each unit has its own count range;
            // a count of 20 days would not fit the weeks range of 1–4.
            recurrencyPicker.ValueChanged += (sender, e) =>
            {
                // The picker index 0–3 is cast straight to the period, so the enum's Days..Years
                // values must be 0–3 in the same order as GetAvailableRecurrencyTypes.
                var newVal = (RepeatingTransactions.RepeatingPeriod)e.NewVal;
                SetupPicker(countPicker, recurrencyPicker, newVal, 1);
                dayOfWeeksCotnainer.Visibility = newVal == RepeatingTransactions.RepeatingPeriod.Weeks ? ViewStates.Visible : ViewStates.Invisible;
            };

            // Kept so the positive handler can read which boxes are checked when it is clicked.
            CheckBox[] dayCheckBoxesViews = new CheckBox[7];

            var weekDays = DayOfWeekHelper.GetDaysInWeek();

            DayOfWeek todayDayOfWeek = DateTime.Now.DayOfWeek;

            for (int i = 0; i < 7; i++)
                {
                CheckBox checkBox = (CheckBox)Activity.LayoutInflater.Inflate(Resource.Layout.dialog_day_of_week_checkbox, null);
                dayCheckBoxesViews[i] = checkBox;
                // Tag holds the DayOfWeek as an int, so GetCheckedDays can recover the day without
                // relying on position.
                checkBox.Tag = (int)weekDays[i];
                checkBox.Text = DayOfWeekHelper.ToShortString(weekDays[i]);
                // Uses the saved days if any were passed; otherwise only today is checked. With
                // repeatingDays null on a Tuesday, only the Tuesday box starts checked.
                checkBox.Checked = HasRepeatingDays() ? repeatingDays.Contains((int)weekDays[i]) : todayDayOfWeek == weekDays[i]; ;
                // The 1.0 weight gives each of the seven boxes an equal share of the row's spare
                // width.
                checkBox.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent, 1.0f);
                checkBox.Gravity = GravityFlags.Center;
                dayOfWeeksCotnainer.AddView(checkBox);
                }

            var btnPositive = v.FindViewById<Button>(Resource.Id.btnPositive);
            btnPositive.Text = positiveBtnText;
            btnPositive.Click += (sender, e) =>
                {
                // Reads both pickers at click time and writes the values back into the fields.
                repeatingPeriod = (RepeatingTransactions.RepeatingPeriod)recurrencyPicker.Value;
                repeatingCount = countPicker.Value;
                EditRepeatingSettingsActionArgs actionArgs = new EditRepeatingSettingsActionArgs(repeatingPeriod, repeatingCount, GetCheckedDays(dayCheckBoxesViews));
                // Unlike AlertMaterialDialog, Callback runs before Dismiss here.
                Callback(ActionButtonEnum.Positive, actionArgs);
                Dismiss();
            };

            var btnNegative = v.FindViewById<Button>(Resource.Id.btnNegative);
            btnNegative.Text = negativeBtnText;
            btnNegative.Click += (sender, e) =>
            {
                Callback(ActionButtonEnum.Negative, null);
                Dismiss();
            };

            return new AlertDialog.Builder(Activity).SetView(v).Create();
        }

        /// <summary>
        /// Null and empty both mean no saved days, which falls back to today in OnCreateDialog.
        /// </summary>
        private bool HasRepeatingDays()
        {
            return repeatingDays != null && repeatingDays.Count() > 0;
        }


        private DayOfWeek[] GetCheckedDays(CheckBox[] dayCheckBoxes)
        {
            // Keeps checkbox order; the cast back relies on the int stored in each Tag.
            return dayCheckBoxes.Where(cBox => cBox.Checked).Select(cBox => ((DayOfWeek)((int)cBox.Tag))).ToArray();
        }



        /// <summary>
        /// The period picker spans 0–3 to match the four titles. The count range depends on the
        /// unit: Days 1–30, Weeks 1–4, Months 1–11, Years 1–10. Any other period value leaves the
        /// count picker unchanged.
        /// </summary>
        private void SetupPicker(NumberPicker countPicker, NumberPicker repeatingPeriodPicker, RepeatingTransactions.RepeatingPeriod repPeriod, int repCount)
        {
            repeatingPeriodPicker.MinValue = 0;
            repeatingPeriodPicker.MaxValue = 3;
            repeatingPeriodPicker.Value = (int)repPeriod;

            // Shows the four titles in place of the raw numbers 0–3.
            repeatingPeriodPicker.SetDisplayedValues(GetAvailableRecurrencyTypes());

            switch (repPeriod)
            {
                case RepeatingTransactions.RepeatingPeriod.Days:
                    countPicker.MinValue = 1;
                    countPicker.MaxValue = 30;
                    countPicker.Value = repCount;
                    break;
                case RepeatingTransactions.RepeatingPeriod.Weeks:
                    countPicker.MinValue = 1;
                    countPicker.MaxValue = 4;
                    countPicker.Value = repCount;
                    break;
                case RepeatingTransactions.RepeatingPeriod.Months:
                    countPicker.MinValue = 1;
                    countPicker.MaxValue = 11;
                    countPicker.Value = repCount;
                    break;
                case RepeatingTransactions.RepeatingPeriod.Years:
                    countPicker.MinValue = 1;
                    countPicker.MaxValue = 10;
                    countPicker.Value = repCount;
                    break;
            }
        }

        private RepeatingTransactions.RepeatingPeriod GetRepeatingPeriod(object sender)
        {
            var builder = sender as AlertDialog;
            if (builder == null)
                return RepeatingTransactions.RepeatingPeriod.Days;

            var recurrencyPciker = builder.FindViewById<NumberPicker>(Resource.Id.repeating_type);
            return (RepeatingTransactions.RepeatingPeriod)recurrencyPciker.Value;
        }

        private int GetRepeatingCount(object sender)
        {
            var builder = sender as AlertDialog;
            if (builder == null)
                return 1;

            var recurrencyPciker = builder.FindViewById<NumberPicker>(Resource.Id.repeating_count);
            return recurrencyPciker.Value;
        }

        private string[] GetAvailableRecurrencyTypes()
        {
            // The order must match the enum values 0–3, because the picker index is cast directly
            // to RepeatingPeriod.
            return new string[]
            {
                RepeatingTransactions.RepeatingPeriod.Days.ToTitle(),
                RepeatingTransactions.RepeatingPeriod.Weeks.ToTitle(),
                RepeatingTransactions.RepeatingPeriod.Months.ToTitle(),
                RepeatingTransactions.RepeatingPeriod.Years.ToTitle()
            };
        }

        private void ChangePickerDividerColor(NumberPicker picker)
        {
        }



    }
}
