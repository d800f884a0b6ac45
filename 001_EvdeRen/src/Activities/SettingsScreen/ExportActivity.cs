/*
 * Lets the user choose an export date range and a set of accounts, then asks the export service to
 * build a CSV and mails the result to the sync address from settings. OnCreate resolves services,
 * builds the list header and date labels, and ends by calling SetupData, which creates the account
 * adapter and wires the Done button. The export can start from three places: the Done click once
 * storage permission is already held, the permission-result callback, or an activity result with
 * request code 193. Export progress and completion come back as service events, which the activity
 * only listens to between OnResume and OnPause.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using AndroidX.Core.Content;
using Android.Widget;

using EvdeRen.Droid;

using Evderen.Services.CommonLogic.Common;

using EvdeRen.Data;
using EvdeRen.Droid.Utils;
using EvdeRen.Logic;
using EvdeRen.Logic.Categories;

namespace Activities.SettingsScreen
{
    /// <summary>
    /// Single-task launch keeps one instance of this screen, and both the parent activity and the
    /// metadata entry point up navigation at the settings screen.
    /// </summary>
    [Activity(
        Theme = "@style/ThemeLight",
        LaunchMode = LaunchMode.SingleTask,
        Name = "com.torrovan.evderen.material.ExportActivity",
        ParentActivity = typeof(SettingsActivity),
        ScreenOrientation = ScreenOrientation.Portrait)]
    [MetaData("android.support.PARENT_ACTIVITY", Value = "com.torrovan.evderen.material.SettingsActivity")]
    public class ExportActivity : CustomActivity, DatePickerDialog.IOnDateSetListener
    {
        /// <summary>
        /// Start of the export range. OnCreate sets it to the earliest transaction date, or to now
        /// when that query gives MinValue.
        /// </summary>
        private DateTime _startDate;

        protected TextView StartPeriodTextView;
        protected TextView EndPeriodTextView;

        private DateTime _endDate;
        private IExportService exportService;

        private IMailSender mailSender;

        private ISettingsService settingsService;

        private IAndroidUtils androidUtils;

        private TextView _selectAllTextView;

        private ProgressDialog _progressDialog;

        /// <summary>
        /// Tag of the date picker currently open. CalendarBtnClicked sets it before the dialog
        /// shows, and OnDateSet reads it to decide which date the pick belongs to.
        /// </summary>
        protected string currentDatePickerDialog = null;

        #region Views

        /// <summary>
        /// Created in SetupData, so the select-all handler, item clicks and every export call
        /// depend on SetupData having run.
        /// </summary>
        protected ExportListAdapter ListAdapter;

        protected CheckBox SelectAll;

        protected Button DoneBtn;

        protected ListView AccountsListView;

        #endregion

        #region Base overrides

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            exportService = IoCContainer.Container.Resolve<IExportService>();
            mailSender = IoCContainer.Container.Resolve<IMailSender>();
            settingsService = IoCContainer.Container.Resolve<ISettingsService>();
            androidUtils = IoCContainer.Container.Resolve<IAndroidUtils>();

            // Both ends start at now, and the start is replaced below once the transaction
            // repository is queried.
            _startDate = DateTime.Now;
            _endDate = DateTime.Now;

            SetContentView(Resource.Layout.Export);
            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            AccountsListView = FindViewById<ListView>(Resource.Id.listView);

            // Inflated without a parent and added as a list header, so it sits at position 0,
            // which OnListItemClick treats as the select-all row.
            var header = LayoutInflater.Inflate(Resource.Layout.ExportListHeader, null);

            var timePeriodTextView = header.FindViewById<TextView>(Resource.Id.time_period_text_view);
            timePeriodTextView.Text = Text.Current.TimePeriod;
            // Subscribing an empty handler makes the view clickable, so taps on it are consumed
            // here and do nothing.
            timePeriodTextView.Click += (sender, e) => { };

            var startTextView = header.FindViewById<TextView>(Resource.Id.start_calendar_period_text_view);
            startTextView.Text = Text.Current.Start;

            var endTextView = header.FindViewById<TextView>(Resource.Id.end_calendar_period_text_view);
            endTextView.Text = Text.Current.End;

            var accountTextView = header.FindViewById<TextView>(Resource.Id.account_text_view);
            accountTextView.Text = Text.Current.Accounts;
            accountTextView.Click += (sender, e) => { };

            AccountsListView.AddHeaderView(header);
            AccountsListView.ItemClick += OnListItemClick;

            var form = header.FindViewById<FrameLayout>(Resource.Id.date_form);
            form.Click += (sender, e) => { };
            var form2 = header.FindViewById<FrameLayout>(Resource.Id.accounts_form);
            form2.Click += (sender, e) => { };
            var listTopPullerForm = header.FindViewById<FrameLayout>(Resource.Id.list_top_puller_form);
            listTopPullerForm.Click += (sender, e) => { };

            DoneBtn = FindViewById<Button>(Resource.Id.done_btn);

            var transactionRepository = IoCContainer.Container.Resolve<ITransactionRepository>();
            _startDate = transactionRepository.GetEarliestTransactionDate();
            // A MinValue result is replaced with now, so the label and the picker never start at
            // year 1.
            if (_startDate == DateTime.MinValue)
            {
                _startDate = DateTime.Now;
            }

            // The lambdas read the fields at click time, so each picker opens on the date
            // currently chosen.
            FindViewById<LinearLayout>(Resource.Id.start_period_layout).Click += (s, e) => CalendarBtnClicked("export_start_date_period", _startDate);
            FindViewById<LinearLayout>(Resource.Id.end_period_layout).Click += (s, e) => CalendarBtnClicked("export_end_date_period", _endDate);

            StartPeriodTextView = FindViewById<TextView>(Resource.Id.start_period_label);
            EndPeriodTextView = FindViewById<TextView>(Resource.Id.end_period_label);

            StartPeriodTextView.Text = _startDate.ToShortDateStringCultured();
            EndPeriodTextView.Text = _endDate.ToShortDateStringCultured();

            SelectAll = FindViewById<CheckBox>(Resource.Id.show_select_all);

            // Checked is set before the handler is attached, so this initial value does not fire
            // CheckedChange while ListAdapter is still null.
            SelectAll.Checked = true;
            SelectAll.CheckedChange += (sender, e) =>
            {
                ListAdapter.ChangeItemsChecked(e.IsChecked);
                _selectAllTextView.Text = Text.Current.SelectAll;
            };

            _selectAllTextView = this.FindViewById<TextView>(Resource.Id.toggle_title_textview);
            _selectAllTextView.Text = Text.Current.SelectAll;

            SetupData();
        }

        protected virtual void OnListItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Position 0 is the header view. Tapping it flips the select-all box, whose
            // CheckedChange handler then passes the new state to ListAdapter.ChangeItemsChecked.
            if (e.Position == 0)
            {
                SelectAll.Checked = !SelectAll.Checked;
                return;
            }
            
            // Any other row toggles only its own account, identified by the clicked view.
            ListAdapter.ToggleItem(e.View);
        }

        protected virtual void SetupData()
        {
            SupportActionBar.Title = Text.Current.Export;
            DoneBtn.Text = Text.Current.Export;
            DoneBtn.Click += (sender, e) =>
            {
                // if permission dialog appears, then app will be paused
                permissionRequested = false;
                // Request code 300 must match the one given to HandleRequestPermissionResult. When
                // StartRequestPermission returns false the click ends here, and the export can
                // then only start from the permission callbacks.
                if (!this.androidUtils.StartRequestPermission(this, Android.Manifest.Permission.WriteExternalStorage, 300))
                    return;
                // The returned task is not awaited, and the result string arrives later through
                // ExportToCSVCompleted.
                exportService.GetCSVExportAsync(DateInterval.Create(_startDate, true, _endDate, true), ListAdapter.GetSelectedCategories());
            };

            var accounts = IoCContainer.Container.Resolve<ICategoryUiController>().GetForUIPanel(Evderen.Services.CommonLogic.Enums.CategoryType.Account, false);
            // Every account starts enabled, matching the select-all box that OnCreate checks.
            List<AccountForFilter> list = accounts.Select(account => new AccountForFilter { Account = account, Enabled = true }).ToList();
            ListAdapter = new ExportListAdapter(list, this);

            AccountsListView.Adapter = ListAdapter;
        }

        /// <summary>
        /// Unsubscribing on pause, mirroring the subscriptions in OnResume, keeps handlers from
        /// piling up over repeated resumes. An export that completes while the screen is paused
        /// sends no mail.
        /// </summary>
        protected override void OnPause()
        {
            exportService.ExportToCSVCompleted -= OnExportToCSVCompleted;
            exportService.ShowProgress -= OnShowProgress;
            exportService.HideProgress -= OnHideProgress;
            base.OnPause();
        }

        protected override void OnResume()
        {
            base.OnResume();
            exportService.ExportToCSVCompleted += OnExportToCSVCompleted;
            exportService.ShowProgress += OnShowProgress;
            exportService.HideProgress += OnHideProgress;
        }

        protected virtual void CalendarBtnClicked(string tag, DateTime date)
        {
            currentDatePickerDialog = tag;
            // DatePickerDialog months are zero-based, so March (3) is passed as 2. OnDateSet adds
            // the 1 back.
            var dialog = new DatePickerDialog(this, Resource.Style.DatePickerDialogTheme, this, date.Year, date.Month - 1, date.Day);

            dialog.Show();
        }

        #endregion

        /// <summary>
        /// Holds what HandleRequestPermissionResult returned last and is passed back to it on the
        /// next result. Each Done click resets it.
        /// </summary>
        private bool permissionRequested;

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            this.permissionRequested = this.androidUtils.HandleRequestPermissionResult(
                this,
                this.permissionRequested,
                requestCode,
                permissions,
                grantResults,
                300,
                Text.Current.PermissionStorageTitle,
                Text.Current.PermissionStorageContent,
                Text.Current.PermissionStorageNeverContent,
                Android.Manifest.Permission.WriteExternalStorage,
                (permission) =>
                {
                    // Only a granted storage permission starts the export, with the same range and
                    // selected accounts that the Done button uses.
                    if (permission == Permission.Granted)
                    {
                        this.exportService.GetCSVExportAsync(
                            DateInterval.Create(this._startDate, true, this._endDate, true),
                            this.ListAdapter.GetSelectedCategories());
                    }
                }
            );
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // On a result for request code 193 the permission is checked again directly, and the
            // export runs only if it is now granted.
            if (requestCode == 193)
            {
                if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.WriteExternalStorage) == Permission.Granted)
                {
                    exportService.GetCSVExportAsync(DateInterval.Create(_startDate, true, _endDate, true), ListAdapter.GetSelectedCategories());
                };
            }
        }

        #region Dialogs implementation

        public virtual void
            OnDateSet(DatePicker dialog,
                      int year,
                      int month,
                      int day
                      )
        {
            DateTime date;
            // Start picks are rejected when they are later than the current end date. With an end
            // of 1 May, choosing 10 May shows an alert and keeps the old start. End picks are
            // stored and shown at once and return early, which skips the shared start assignment
            // at the bottom.
            switch (currentDatePickerDialog)
            {
                case "export_start_date_period":
                    date = new DateTime(year, month + 1, day);
                    if (date > _endDate)
                    {
                        DialogHelper.ShowOkAlert(this, Text.Current.FromDateShouldBeEarlier, String.Empty);
                        return;
                    }
                    break;
                case "export_end_date_period":
                    _endDate = new DateTime(year, month + 1, day);
                    EndPeriodTextView.Text = _endDate.ToShortDateStringCultured();
                    return;
                default:
                    // Any tag other than the two that CalendarBtnClicked sets throws.
                    throw new NotImplementedException("Export Activity Calendar dialog wrong tag");
            }

            _startDate = date;
            StartPeriodTextView.Text = _startDate.ToShortDateStringCultured();
        }

        #endregion Dialogs implementation

        #region Events

        private void OnExportToCSVCompleted(string obj)
        {
            // Marshalled to the UI thread whichever thread raises the event. The export result
            // string is handed to the mail sender, with the configured sync address as recipient.
            RunOnUiThread(() =>
            {
                mailSender.Send(
                    Text.Current.ExportMailSubject,
                    Text.Current.ExportData,
                    obj,
                    settingsService.EmailForSync,
                    this);
            });
        }

        private void OnHideProgress()
        {
            // Dismisses the dialog that OnShowProgress stored last.
            RunOnUiThread(() => {
                DialogHelper.DismissProgress(_progressDialog);
            });
        }

        private void OnShowProgress(string obj)
        {
            RunOnUiThread(() => {
                // Stores the new dialog so the next HideProgress can dismiss it. A second show
                // before a hide replaces the reference.
                _progressDialog = DialogHelper.ShowProgress(this, obj, false);
            });
        }

        #endregion
    }
}
