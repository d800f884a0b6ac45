/*
 * Edits the repeat rule of a transaction: how many units of which period, which days, and an
 * optional end date. OnCreate loads the rule from the launching intent's extras into fields. The
 * two rows and their dialogs change those fields, and UpdateRows redraws both rows after every
 * change. Done returns the edited rule as extras with Result.Ok. Close and stop both return
 * Result.Canceled, and stop also sets a stop flag and may end a stored repetition.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using EvdeRen.Data.Transactions.RepeatingTransactions;
using EvdeRen.Logic;
using EvdeRen.Logic.Transactions.Repeating;
using Text = EvdeRen.Data.Text;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace EvdeRen.Droid.Classes._Activities.AddTransactionScreen
{
    [Activity(Name = "com.torrovan.evderen.material.EditRepeatingActivity", Theme = "@style/ThemeLight", LaunchMode = LaunchMode.SingleTop,
        ParentActivity = typeof(AddTransactionActivity), ScreenOrientation = ScreenOrientation.Portrait)]
    [MetaData("android.support.PARENT_ACTIVITY", Value = "com.torrovan.evderen.material.AddTransactionActivity")]
    public class EditRepeatingActivity : CustomActivity, DatePickerDialog.IOnDateSetListener
    {
        /// <summary>
        /// Repeat count per period; defaults to 1 when the extra is missing.
        /// </summary>
        private int _frequency;
        private RepeatingPeriod _period;
        /// <summary>
        /// Day numbers for the rule, kept as ints because intent extras carry int arrays; never
        /// null, since a missing extra becomes an empty array.
        /// </summary>
        private int[] _repeatingDays;
        /// <summary>
        /// End date in ticks; 0 and DateTime.MaxValue.Ticks both mean no end (see Never).
        /// </summary>
        private long _dueDateTicks;

        private TextView _settingsRow;
        private TextView _untilRow;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.edit_repeating);

            SetSupportActionBar(FindViewById<Toolbar>(Resource.Id.toolbar));
            SupportActionBar.Title = Text.Current.RepeatLbl;

            _frequency = Intent.GetIntExtra("repeating_frequency", 1);
            _period = (RepeatingPeriod)Intent.GetIntExtra("repeating_period", (int)RepeatingPeriod.Day);
            _repeatingDays = Intent.GetIntArrayExtra("repeating_days") ?? new int[0];
            _dueDateTicks = Intent.GetLongExtra("repeating_due_date", 0);

            _settingsRow = FindViewById<TextView>(Resource.Id.repeating_settings_row);
            _untilRow = FindViewById<TextView>(Resource.Id.repeating_until_row);
            _settingsRow.Click += OnSettingsRowClick;
            _untilRow.Click += OnUntilRowClick;

            var stopBtn = FindViewById<Button>(Resource.Id.repeating_stop_btn);
            stopBtn.Text = Text.Current.Delete;
            // The stop button appears only when the launching intent says a repeat rule already
            // exists.
            stopBtn.Visibility = Intent.GetBooleanExtra("repeating_model_initialized", false) ? ViewStates.Visible : ViewStates.Gone;
            stopBtn.Click += (sender, e) =>
            {
                // a stored repetition (the transaction opened from the feed belongs to it) stops here; a new one is just not made
                if (Intent.GetBooleanExtra("repeating_transaction_exists", false))
                {
                    IoCContainer.Container.Resolve<IRepeatingTransactionService>().Stop(Intent.GetStringExtra("repeating_transaction_id"));
                }
                var data = new Intent();
                data.PutExtra("repeating_transaction_stop", true);
                // Canceled rather than Ok, so the edited fields are not returned; only the stop
                // flag goes back.
                SetResult(Result.Canceled, data);
                Finish();
            };

            FindViewById<ImageButton>(Resource.Id.btn_close).Click += (sender, e) =>
            {
                // Closing returns Canceled with empty extras, so neither a stop flag nor edited
                // values leave this screen.
                SetResult(Result.Canceled, new Intent());
                Finish();
            };
            FindViewById<ImageButton>(Resource.Id.btn_done).Click += OnDoneClick;

            UpdateRows();
        }

        // no end: the repetition runs until DateTime.MaxValue (a zero date would end it at once)
        private bool Never => _dueDateTicks == 0 || _dueDateTicks == DateTime.MaxValue.Ticks;

        /// <summary>
        /// Both rows are rebuilt from the fields alone, so a field change shows up only after this
        /// call.
        /// </summary>
        private void UpdateRows()
        {
            _settingsRow.Text = $"{Text.Current.RepeatLbl}: {_frequency} {_period.ToTitle()}";
            // With no end set, the row shows the Never text instead of a date.
            _untilRow.Text = $"{Text.Current.End}: " + (Never ? Text.Current.Never : new DateTime(_dueDateTicks).ToShortDateStringCultured());
        }

        private void OnSettingsRowClick(object sender, EventArgs e)
        {
            // The dialog starts from the current fields; nothing changes until its callback
            // reports a positive button with arguments.
            var dialog = EditRepeatingSettingsDialog.NewInstance(_period, _repeatingDays, _frequency, Text.Current.CancelButton, Text.Current.AlertOK);
            dialog.Callback += (action, args) =>
            {
                // Cancel or an empty reply leaves the rule as it was.
                if (action != ActionButtonEnum.Positive || args == null)
                {
                    return;
                }
                _period = args.RepeatingPeriod;
                _frequency = args.RepeatingCount;
                // Converted back to ints so the result intent can carry them as an int array.
                _repeatingDays = args.RepeatingDays.Select(d => (int)d).ToArray();
                UpdateRows();
            };
            // Shown as a fragment through the support fragment manager under a fixed tag.
            SupportFragmentManager.BeginTransaction().Add(dialog, "repeating_settings").Commit();
        }

        private void OnUntilRowClick(object sender, EventArgs e)
        {
            // With no end date, the picker opens on today.
            var date = Never ? DateTime.Now : new DateTime(_dueDateTicks);
            // The platform picker counts months from 0, hence month - 1 here and month + 1 in
            // OnDateSet.
            new DatePickerDialog(this, Resource.Style.DialogTheme, this, date.Year, date.Month - 1, date.Day).Show();
        }

        public void OnDateSet(DatePicker view, int year, int month, int dayOfMonth)
        {
            // Example: picking 15 March makes the picker report month 2, which becomes new
            // DateTime(year, 3, 15), midnight of that day.
            _dueDateTicks = new DateTime(year, month + 1, dayOfMonth).Ticks;
            UpdateRows();
        }

        private void OnDoneClick(object sender, EventArgs e)
        {
            var data = new Intent();
            data.PutExtra("repeating_frequency", _frequency);
            data.PutExtra("repeating_period", (int)_period);
            data.PutExtra("repeating_days", _repeatingDays);
            // A missing end is always sent as DateTime.MaxValue.Ticks and never as 0, so a 0 from
            // the launch extras leaves as MaxValue.
            data.PutExtra("repeating_due_date", Never ? DateTime.MaxValue.Ticks : _dueDateTicks);
            SetResult(Result.Ok, data);
            Finish();
        }
    }
}
