/*
 * Edits an existing transaction that is loaded by the uid passed in the intent, reusing the amount
 * panel, tags view and calculator that the add-transaction base screen builds. InitData loads the
 * transaction, its two categories, its debt fields and any repeating model. Update and
 * UpdateTransactionInfo then copy those values into the widgets, and each later edit to amounts,
 * note, tags, dates or debtor is written straight back into the loaded _transaction. Done either
 * creates a copy (repeat mode) or saves through TransactionController.Update. Before that save it
 * may ask how a repeating series should change, and it collects the days touched by the series.
 * The activity returns Ok with the uid, the operation and those days, or Canceled with the uid
 * when closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Animation;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using EvdeRen.Data;
using EvdeRen.Data.Transactions.RepeatingTransactions;
using EvdeRen.Logic;
using EvdeRen.Logic.Categories;
using EvdeRen.Logic.Transactions.Repeating;
using Evderen.Services.CommonLogic.Enums;
using Logic.Extensions;

namespace EvdeRen.Droid
{
	/// <summary>
	/// Orientation and screen-size changes are declared as handled by the activity, so Android does
	/// not recreate it on them and the edits held in memory in _transaction are kept.
	/// </summary>
	[Activity(Name = "com.torrovan.evderen.material.EditTransactionActivity",
		ScreenOrientation = ScreenOrientation.Portrait,
		Theme = "@style/GreenThemeAddTrans",
		ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize,
		ParentActivity = typeof (FeedActivity),
		LaunchMode = Android.Content.PM.LaunchMode.SingleTop)]
	[MetaData("android.support.PARENT_ACTIVITY", Value = "com.torrovan.evderen.material.FeedActivity")]
	public class EditTransactionActivity : AddTransactionActivity
	{
		/// <summary>
		/// Toolbar labels that show the current category names and open the category panels when
		/// tapped.
		/// </summary>
		protected TextView SourceBtn;
		protected TextView DestBtn;
		/// <summary>
		/// The working transaction date: reset from _transaction in UpdateTransactionInfo, changed
		/// in OnDateSet and passed to Create or Update on save.
		/// </summary>
		DateTime _date;
		/// <summary>
		/// Both panels are inflated lazily from view stubs on their first tap. The two open flags
		/// record which panel is slid in, and opening one panel closes the other, so at most one
		/// panel is open.
		/// </summary>
		SelectCategoryPanelView _sourcePanel;
		SelectCategoryPanelView _destPanel;
		bool _sourcePanelOpen;
		bool _destPanelOpen;
		Transaction _transaction;
		View _toolbar;
		TextView _debtPayOffBtn;
		/// <summary>
		/// Starts as the stored payment date and is replaced by the date that the pay-off screen
		/// returns.
		/// </summary>
		DateTime _debtPaymentDate;
		string _transactionUid;

		/// <summary>
		/// When the intent sets this flag, Done creates a new transaction from the shown values and
		/// leaves the original as it is.
		/// </summary>
		bool _repeatTransction;

		IRepeatingTransactionService repeatingTransactionService;
		
		TextView _chooseDateBtn;

		/// <summary>
		/// The distinct calendar days of the occurrences in the old and new repeating series. It is
		/// set only by UpdateTranasction and sent back by FinishActivityWithData.
		/// </summary>
		IEnumerable<DateTime> datesToUpdate;

		/// <summary>
		/// When true, the source panel is set up for SMS and does not preselect the current source
		/// category.
		/// </summary>
		protected bool TransactionFromSms { get; set; }

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			// Subscribes so that each amount change in the panel is validated and written into
			// _transaction at once.
			_editAmountPanel.AmountChanged += OnAmountChanged;
		}

		/// <summary>
		/// RepeatingModel is loaded only when the transaction has a repeating parent id; otherwise
		/// it keeps whatever value the base class gave it.
		/// </summary>
		protected override void InitData()
		{
			_transactionUid = Intent.GetStringExtra("EditTransactionExtra_TransactionUid");
			_repeatTransction = Intent.GetBooleanExtra("EditTransactionActivityRepeatTransaction", false);
			_transaction = IoCContainer.Container.Resolve<ITransactionController>().Get(_transactionUid);
			_sourceCategory = IoCContainer.Container.Resolve<ICategoryUiController>().Get(_transaction.SourceUid);
			_destCategory = IoCContainer.Container.Resolve<ICategoryUiController>().Get(_transaction.DestinationUidVer2);
			repeatingTransactionService = IoCContainer.Container.Resolve<IRepeatingTransactionService>();
			_debtPaymentDate = _transaction.DebtPaymentDate;
			DebtDeadlineDate = _transaction.DebtDeadLine;
			DebtCreditorName = _transaction.DebtorCreditor;
			if (!string.IsNullOrEmpty(_transaction.RepeatingParentId))
			{
				RepeatingModel =
					IoCContainer.Container.Resolve<IRepeatingTransactionService>().Get(_transaction.RepeatingParentId);
			}
		}

		/// <summary>
		/// CheckTransaction returns a flag and two amounts. The amounts are copied into
		/// _transaction only when the flag is true, so invalid input leaves the last valid amounts
		/// in place.
		/// </summary>
		protected virtual void OnAmountChanged()
		{
			if (_transaction == null)
			{
				return;
			}

			var transactionCheckResult = _transactionAmountValidator.CheckTransaction(_editAmountPanel.SourceAmount,
				_editAmountPanel.DestinationAmount);

			if (transactionCheckResult.Item1)
			{
				_transaction.SourceAmount = transactionCheckResult.Item2;
				_transaction.DestinationAmount = transactionCheckResult.Item3;
			}
		}

		protected override void SetLayout()
		{
			SetContentView(Resource.Layout.edit_transaction_view);
		}

		protected override void CreateToolBar()
		{
			var closeBtn = FindViewById<ImageButton>(Resource.Id.btn_close);
			var doneBtn = FindViewById<ImageButton>(Resource.Id.btn_done);
			SourceBtn = FindViewById<TextView>(Resource.Id.btn_source);
			DestBtn = FindViewById<TextView>(Resource.Id.btn_destination);

			_toolbar = FindViewById(Resource.Id.toolbar);

			closeBtn.Click += OnCloseBtnClick;
			doneBtn.Click += OnDoneBtnClick;

			// Taps are ignored for an occurrence of a repeating series and while either category
			// is of the Updating type, so the categories cannot be changed in those cases.
			SourceBtn.Click += (sender, e) =>
			{
				if (_transaction != null && !string.IsNullOrEmpty(_transaction.RepeatingParentId))
				{
					return;
				}
				
				if(_sourceCategory.CategoryType == CategoryType.Updating ||
								_destCategory.CategoryType == CategoryType.Updating)
				{
					return;
				}

				// A ViewStub can be inflated only once, so the inflated panel is kept in the field
				// and reused on later taps.
				if (_sourcePanel == null)
				{
					var stub = FindViewById(Resource.Id.stub_source_panel) as ViewStub;
					
					_sourcePanel = (SelectCategoryPanelView) stub.Inflate();

					if (TransactionFromSms)
					{
						_sourcePanel.SetupForSms();
					}
					else
					{
						_sourcePanel.SetCategory(_sourceCategory.CategoryType, _sourceCategory.Uid);
					}
					_sourcePanel.Update(4, false);
					
					// Choosing the category already used as the destination is rejected with an
					// alert and the panel stays open; any other choice replaces the source, closes
					// the panel and refreshes the screen.
					_sourcePanel.CategorySelected += (categoryUid) =>
					{
						if (categoryUid == _destCategory.Uid)
						{
							DialogHelper.ShowOkAlert(this, Text.Current.FromAndToShouldBeDifferent);
							return;
						}
						
						_sourceCategory = IoCContainer.Container.Resolve<ICategoryUiController>().Get(categoryUid);
						ChangePanelVisibility(_sourcePanel, false);
						_sourcePanelOpen = false;
						Update();
					};
				}

				// A second tap on the same button closes its panel.
				if (_sourcePanelOpen)
				{
					ChangePanelVisibility(_sourcePanel, false);
					_sourcePanelOpen = false;
					return;
				}

				// Closes the destination panel first so the two panels never overlap.
				if (_destPanelOpen)
				{
					ChangePanelVisibility(_destPanel, false);
					_destPanelOpen = false;
				}

				ChangePanelVisibility(_sourcePanel, true);
				_sourcePanelOpen = true;
			};

			DestBtn.Click += (sender, e) =>
			{
				if (!string.IsNullOrEmpty(_transaction.RepeatingParentId))
				{
					return;
				}
				
				if(_sourceCategory.CategoryType == CategoryType.Updating ||
								_destCategory.CategoryType == CategoryType.Updating)
				{
					return;
				}
				
				if (_destPanel == null)
				{
					var stub = FindViewById(Resource.Id.stub_dest_panel) as ViewStub;
					
					_destPanel = (SelectCategoryPanelView) stub.Inflate();
					
					_destPanel.SetCategory(_destCategory.CategoryType, _destCategory.Uid);
					_destPanel.Update(4, false);
					
					// Mirrors the source handler: a destination equal to the current source is
					// refused.
					_destPanel.CategorySelected += (categoryUid) =>
					{
						if (categoryUid == _sourceCategory.Uid)
						{
							DialogHelper.ShowOkAlert(this, Text.Current.FromAndToShouldBeDifferent);
							return;
						}

						_destCategory = IoCContainer.Container.Resolve<ICategoryUiController>().Get(categoryUid);
						ChangePanelVisibility(_destPanel, false);
						_destPanelOpen = false;
						Update();
					};
				}

				if (_destPanelOpen)
				{
					ChangePanelVisibility(_destPanel, false);
					_destPanelOpen = false;
					return;
				}

				if (_sourcePanelOpen)
				{
					ChangePanelVisibility(_sourcePanel, false);
					_sourcePanelOpen = false;
				}

				ChangePanelVisibility(_destPanel, true);
				_destPanelOpen = true;
			};
		}

		protected override void CreateScrollView()
		{
			base.CreateScrollView();

			// Adding or removing a tag in the view changes _transaction's tag list at once, before
			// any save.
			_tagsScrollView.RemoveTagFromTransaction += RemoveTagFromTransaction;
			_tagsScrollView.AddTagToTransaction += AddTagToTransaction;
		}

		protected override void OnCloseBtnClick(object sender, EventArgs e)
		{
			Close();
		}

		public override void OnBackPressed()
		{
			Close();
		}

		/// <summary>
		/// The analytics event is logged before the null check. A Canceled result that still
		/// carries the uid lets the caller know which transaction was shown.
		/// </summary>
		void Close()
		{
			IoCContainer.Container.Resolve<IAnalyticsService>().LogEvent(AnalyticEventEnum.TransactionClosed);
			if (_transaction == null)
			{ 
				return;
			}

			var intent = new Intent();
			intent.PutExtra("EditTransactionExtra_TransactionUid", _transaction.Uid);
			SetResult(Result.Canceled, intent);
			Finish();
		}

		protected virtual void OnDoneBtnClick(object sender, EventArgs e)
		{
			UpdateTransaction(sender);
		}

		void UpdateTransaction(object sender)
		{
			// Returns early when PreventFastDoubleClick reports a repeated fast tap, so one burst
			// of taps saves once.
			if (ClickHelper.PreventFastDoubleClick(sender))
			{ 
				return;
			}
			UpdateTransaction();
		}

		void UpdateTransaction()
		{
			// The save stops when FinishIfCategoriesDeleted returns false.
			if (!FinishIfCategoriesDeleted())
			{
				return;
			}

			// Evaluates any pending calculator expression so the amounts read next are final
			// values, not partial input.
			_editAmountPanel.HandleCalcBtnClick(CalcAction.Result);
			var sourceAmount = _editAmountPanel.SourceAmount;
			var destAmount = _editAmountPanel.DestinationAmount;

			var note = Note;

			// Uses an empty tag list when the tags view was never created.
			var tags = _tagsScrollView != null ? _tagsScrollView.SelectedTags : new List<Logic.Tags.TagPresentationModel>();

			Transaction trans = null;

			// In repeat mode a new transaction is created with the current values and
			// RepeatingModel. The original is not changed and datesToUpdate stays unset on this
			// path.
			if (_repeatTransction)
			{
				trans = TransactionController.Create(_sourceCategory, _destCategory, sourceAmount, destAmount, note,
					_date, DebtCreditorName, DebtDeadlineDate, tags.Select(t => t.Id), _tagsScrollView.CategoryUid, RepeatingModel, ShowAlert);
				
				if (trans != null)
				{
					UpdateAfterTransactionCreated(trans);
				}

				return;
			}

			RepeatingTransactionModel tempRepModel = null;

			// For an occurrence of a series that is not deleted, the user chooses. Positive saves
			// with no repeating model, Negative passes RepeatingModel so the series changes too,
			// and Neutral cancels without saving.
			if(!string.IsNullOrEmpty(_transaction.RepeatingParentId) && !RepeatingModel.Deleted)
			{
                DialogHelper.ShowAlert(this, Text.Current.ChangeRepeatingTransactionMessage, "",
                        Text.Current.ChangeCurrentTransactionTitle,
                        Text.Current.ChangeFutureTransactions,
                        Text.Current.CancelButton,
                        action => 
                        {
                            switch(action)
                            {
                                case ActionButtonEnum.Positive:
                                    tempRepModel = null;
                                    break;
                                case ActionButtonEnum.Negative:
                                    tempRepModel = RepeatingModel;
                                    break;
                                case ActionButtonEnum.Neutral:
                                    return;
                            }

                            UpdateTranasction(sourceAmount, destAmount, note, tags, tempRepModel);
                        },
                        String.Empty, 
                        true,
                        false);
            }
            else
            {
				UpdateTranasction(sourceAmount, destAmount, note, tags, RepeatingModel);
            }	
		}

		/// <summary>
		/// Collects days before and after the save. First it takes the days of the chosen model and
		/// of the series that is stored now. After the update it adds the days of the series named
		/// by the saved transaction's parent id. Union drops duplicates, so occurrences on the 1st
		/// and 8th before and on the 1st and 15th after give the 1st, 8th and 15th.
		/// </summary>
		void UpdateTranasction(string sourceAmount, string destAmount, string note, IList<Logic.Tags.TagPresentationModel> tags, RepeatingTransactionModel repeatingModel)
		{
			Transaction trans = null;
			
			var addedDates = GetDatesToUpdate(repeatingModel);
			var deletedDates = GetDatesToUpdate(repeatingTransactionService.Get(_transaction.RepeatingParentId));
			var dates = addedDates.Union(deletedDates);

			trans = TransactionController.Update(_transaction.Uid, _sourceCategory, _destCategory, sourceAmount, destAmount, note,
					_date, DebtCreditorName, DebtDeadlineDate, _debtPaymentDate, tags.Select(t => t.Id), TagsCategoryId, repeatingModel, ShowAlert);

			// A null result means the controller did not save, and the activity stays open with no
			// result set.
			if(trans == null)
			{
				return;
			}
			
			var newRepeatingTransaction = repeatingTransactionService.Get(trans.RepeatingParentId);
			var newDates = GetDatesToUpdate(newRepeatingTransaction);

			datesToUpdate = dates.Union(newDates);
			
			UpdateAfterTransactionCreated(trans);
		}

		/// <summary>
		/// Returns an empty list for a null model or a model without an id. Date.Date drops the
		/// time, so occurrences on the same day map to one entry when SafeAdd removes duplicates.
		/// </summary>
		List<DateTime> GetDatesToUpdate(RepeatingTransactionModel repeatingModel)
		{
			var dates = new List<DateTime>();

			if(repeatingModel != null && repeatingModel.Id != null)
			{
				var transactions = TransactionController.GetForRepeating(repeatingModel.Id);
				
				foreach(var transaction in transactions)
				{
					dates.SafeAdd(transaction.Date.Date);
				}
			}

			return dates;
		}

		/// <summary>
		/// The days travel as an array of long Ticks and are added only when there is at least one;
		/// a receiver can rebuild each day with new DateTime(ticks).
		/// </summary>
		protected override void FinishActivityWithData(Transaction trans = null)
		{
			if (trans == null)
			{ 
				return;
			}

			var intent = new Intent();
			intent.PutExtra("EditTransactionExtra_TransactionUid", trans.Uid);
			intent.PutExtra("EditTransactionExtra_Operation", "EditTransactionExtra_Update");

			if (datesToUpdate != null && datesToUpdate.Any())
			{
				intent.PutExtra("EditTransactionExtra_DatesToUpdate", datesToUpdate.Select(d => d.Ticks).ToArray());
			}

			SetResult(Result.Ok, intent);
			Finish();
		}

		/// <summary>
		/// Refreshes the category names and then reloads every field from _transaction.
		/// </summary>
		protected override void Update()
		{
			SourceBtn.Text = _sourceCategory.Name;
			DestBtn.Text = _destCategory.Name;
			UpdateTransactionInfo();
		}

		/// <summary>
		/// Each value is read from _transaction. The setters for note, debtor, deadline, date and
		/// tags also write to _transaction, so edits survive this refresh.
		/// </summary>
		protected virtual void UpdateTransactionInfo()
		{
			Note = _transaction.Note;
			RecurringType = _transaction.RecurringType;
			_date = _transaction.Date;
			_chooseDateBtn.Text = _date.ToShortFullMonthDateStringCultured();
			_editAmountPanel.InitWithTransaction(_transaction);
			_calculatorView.SetNoteActive(!string.IsNullOrEmpty(Note));
			// The recurring indicator is on for a standalone transaction whose model is not
			// deleted, and for any series occurrence that has a model, deleted or not.
			var everyoneTransactionRecurringModel = RepeatingModel != null && string.IsNullOrEmpty(_transaction.RepeatingParentId) && !RepeatingModel.Deleted;
			var repeatingTransaction = RepeatingModel != null && !string.IsNullOrEmpty(_transaction.RepeatingParentId);
			_calculatorView.SetRecurringActive(everyoneTransactionRecurringModel || repeatingTransaction);

			UpdateTagScrollView();
			
			if(_debtCreditorTextView != null)
			{
				_debtCreditorTextView.Text = _transaction.DebtorCreditor;
			}

			if(_debtPayDateTextView != null)
			{
				// DateTime.MinValue marks a debt with no deadline, which shows the placeholder
				// text.
				_debtPayDateTextView.Text = _transaction.DebtDeadLine == DateTime.MinValue ? Text.Current.PayDate : _transaction.DebtDeadLine.ToShortDateStringCultured();
			}

			// The pay-off button shows only for a debt that is neither closed nor a payment
			// itself; any other transaction hides it.
			if (IoCContainer.Container.Resolve<IDebtService>().IsDebt(_sourceCategory.Uid, _destCategory.Uid))
			{
				var isDebtClosed = IoCContainer.Container.Resolve<IDebtService>().IsDebtClosed(_transaction.Uid);
				var isPayment = IoCContainer.Container.Resolve<IDebtService>().IsDebtPayment(_transaction.Uid);
				if (!isDebtClosed && !isPayment)
				{
					_debtPayOffBtn.Visibility = ViewStates.Visible;
				}
				else
				{
					_debtPayOffBtn.Visibility = ViewStates.Gone;
				}
                
				_calculatorView.EnableNoteAndRecurring(true, false);
			}
			else
			{
				_debtPayOffBtn.Visibility = ViewStates.Gone;
			}
		}

		/// <summary>
		/// Keeps _transaction in step with the note so that UpdateTransactionInfo does not bring
		/// back the old note.
		/// </summary>
		protected override void UpdateTransactionNote(string note)
		{
			base.UpdateTransactionNote(note);

			if (_transaction != null)
			{
				_transaction.Note = note;
			}
		}

		protected override void UpdateDebtorCreditorName(string name)
		{
			base.UpdateDebtorCreditorName(name);

			if (_transaction != null)
			{
				_transaction.DebtorCreditor = name;
			}
		}

		protected virtual void UpdateTagScrollView()
		{
			if (_tagsScrollView != null)
			{
				SetupTagScrollView();
			}
		}

		protected override void SetupTagScrollView()
		{
			SetupTagScrollVisiblity();

			// The tags view is seeded with the transaction's tag uids, or with none when no
			// transaction is loaded.
			var tagUids = _transaction != null ? _transaction.GetTagUIds() : new List<string>();
			_tagsScrollView.SetCategory(TagsCategoryId, tagUids);
		}

		void RemoveTagFromTransaction(string uid)
		{
			if (_transaction == null)
			{
				return;
			}

			_transaction.RemoveTagUid(uid);
		}

		void AddTagToTransaction(string uid)
		{
			if (_transaction == null)
			{
				return;
			}

			_transaction.AddTagUid(uid);
		}

		protected override void CreateEditSection()
		{
			base.CreateEditSection();
		}

		/// <summary>
		/// currentDialog tells OnDateSet which date the picker sets. The picker opens on the
		/// deadline, or on today when the deadline is MinValue. Month - 1 converts to the
		/// zero-based month that DatePickerDialog expects.
		/// </summary>
		protected override void ShowPayDateDatePicker(object sender, EventArgs e)
		{
			currentDialog = "dialog_payment_date";
			
			var date = _transaction.DebtDeadLine != DateTime.MinValue ? _transaction.DebtDeadLine : DateTime.Now;

			var dialog = new DatePickerDialog(this,
				Resource.Style.DatePickerDialogTheme,
				this,
				date.Year, date.Month - 1, date.Day);

			dialog.Show();
		}

		protected override void CreateBottomButtons()
		{
			_chooseDateBtn = FindViewById<TextView>(Resource.Id.btn_choose_date);
			
			// Opens on the stored transaction date; OnDateSet adds one back to the zero-based
			// month it receives.
			_chooseDateBtn.Click += (sender, e) =>
			{
				currentDialog = "add_transaction_date_picker_dialog";
				var date = _transaction.Date;
				
				var dialog = new DatePickerDialog(this,
					Resource.Style.DatePickerDialogTheme,
					this,
					date.Year, date.Month - 1, date.Day);

				dialog.Show();
			};

			_debtPayOffBtn = FindViewById<TextView>(Resource.Id.btn_pay_off);
			_debtPayOffBtn.Text = Text.Current.Return;
			_debtPayOffBtn.Typeface = TypeFaces.GetTypeFace(this, "Roboto-Medium.ttf");
			_debtPayOffBtn.Click += (sender, e) =>
			{
				// Request code 4000 is the code that OnActivityResult checks for the pay-off
				// result.
				StartActivityForResult(PayOffDebtTransactionActivity.GetIntent(this, _transaction.Uid),
					4000);
			};
		}

		/// <summary>
		/// Reports a delete as an Ok result carrying the uid and the Delete operation, so the
		/// caller can tell it from an update.
		/// </summary>
		void FinishAfterDelete()
		{
			var intent = new Intent();
			intent.PutExtra("EditTransactionExtra_TransactionUid", _transaction.Uid);
			intent.PutExtra("EditTransactionExtra_Operation", "EditTransactionExtra_Delete");
			SetResult(Result.Ok, intent);
			Finish();
		}

		/// <summary>
		/// Animates the panel's y over 500 ms. Opening puts its top just under the toolbar. Closing
		/// moves it fully above the screen: a 300 px panel under a 56 px toolbar goes to y = -356.
		/// Measured heights are used, so the views must already be laid out.
		/// </summary>
		void ChangePanelVisibility(View panel, bool open)
		{
			ObjectAnimator animator;

			if (open)
			{
				animator = ObjectAnimator.OfFloat(panel, "y",
					new float[] {_toolbar.MeasuredHeight});
			}
			else
			{
				animator = ObjectAnimator.OfFloat(panel, "y",
					new float[] {-(panel.MeasuredHeight + _toolbar.MeasuredHeight)});
			}

			animator.SetDuration(500);
			animator.Start();
		}
		
		void PayoffDebt(string debtTransactionUid)
		{
			StartActivityForResult(PayOffDebtTransactionActivity.GetIntent(this, debtTransactionUid),
				4000);
		}

		/// <summary>
		/// After a successful pay-off, the returned ticks become the payment date and the
		/// transaction is saved at once. A missing extra gives 0, which is DateTime.MinValue. This
		/// path calls UpdateTransaction() directly, with no double-tap guard.
		/// </summary>
		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);

			if (requestCode == 4000 && resultCode == Result.Ok)
			{
				var newDebtDate = data.GetLongExtra("pay_off_debt_payment_date", 0);
				_debtPaymentDate = new DateTime(newDebtDate);
				UpdateTransaction();
			}
		}

		/// <summary>
		/// The picker's month is zero-based, so one is added. The payment-date dialog sets only the
		/// debt deadline. Any other dialog sets the transaction date after
		/// UpdateDateForDebtTransactionIfNeeded adjusts it.
		/// </summary>
		public override void OnDateSet(DatePicker dialog, int year, int month, int day)
		{
			var date = new DateTime(year, month + 1, day);

			if (currentDialog == "dialog_payment_date")
			{
				DebtDeadlineDate = date;
				_debtPayDateTextView.Text = date.ToShortDateStringCultured();
				if (_transaction != null)
				{
					_transaction.DebtDeadLine = DebtDeadlineDate;
				}

				return;
			}

			_date = date;
			_date = UpdateDateForDebtTransactionIfNeeded(_date);

			if (_transaction != null)
			{
				_transaction.Date = _date;
			}

			_chooseDateBtn.Text = date.ToShortFullMonthDateStringCultured();
		}
		
		/// <summary>
		/// Wrapped in RunOnUiThread so the dialog is built on the UI thread whatever thread calls
		/// it. Positive runs onYesTapped and Negative runs onNoTapped, and each then finishes with
		/// a Delete result. Any other button only closes the dialog.
		/// </summary>
		public override void ShowDeleteRecurrenceAlert(Action onNoTapped, Action onYesTapped)
        {
            RunOnUiThread(() =>
            {
				DialogHelper.ShowAlert(this, Text.Current.DeleteRecurrence, Text.Current.DeleteRecurrenceTitle, Text.Current.Yes, Text.Current.No, Text.Current.CancelButton, action =>
				{
					switch (action)
                    {
						case ActionButtonEnum.Positive:
							onYesTapped();
							FinishAfterDelete();
							break;
						case ActionButtonEnum.Negative:
							onNoTapped();
							FinishAfterDelete();
							break;
                    }
                    return;
                }, "", false, true);
            });
        }

		protected override void PutTransactionExtra(Intent intent)
		{
			// Tells the launched screen whether this transaction belongs to a repeating series.
			intent.PutExtra("repeating_transaction_exists", !string.IsNullOrEmpty(_transaction.RepeatingParentId));
		}

        public override void SetExitSharedElementCallback(SharedElementCallback listener)
        {
            base.SetExitSharedElementCallback(listener);
        }
        
        protected override bool IsRepeatModelDeleted()
        {
            // True only for a series occurrence whose loaded repeating model is marked deleted.
            return !string.IsNullOrEmpty(_transaction.RepeatingParentId)
							&& RepeatingModel != null && RepeatingModel.Deleted;
        }
	}
}
