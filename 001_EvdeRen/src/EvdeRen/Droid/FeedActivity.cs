/*
 * Screen listing the transaction feed as cards in a RecyclerView, either for everything or for one
 * category when the launch intent names it. OnCreate sets up the feed data manager and builds the
 * adapter. It wires the adapter's events to child screens, scrolling and an undo snackbar, and
 * adds swipe handling. Child screens are started through StartForResult, and their results update
 * one transaction, reload the whole feed or just reset a swiped row. When a category filter was
 * set on open, OnDestroy resets the statistics filter.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using AndroidX.RecyclerView.Widget;
using EvdeRen.Logic;
using EvdeRen.Logic.Categories;
using Evderen.Services.CommonLogic.Enums;
using Feed.Adapter;
using Feed.Ui;
using Feed.Ui.Interfaces;
using Google.Android.Material.Snackbar;
using Logic.Categories;
using Logic.Feed.Cards;
using Text = EvdeRen.Data.Text;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace EvdeRen.Droid
{
    [Activity(Name = "com.torrovan.evderen.material.FeedActivity", Theme = "@style/ThemeLight", LaunchMode = LaunchMode.SingleTop,
        ParentActivity = typeof(MainScreenActivity), ScreenOrientation = ScreenOrientation.Portrait)]
    [MetaData("android.support.PARENT_ACTIVITY", Value = "com.torrovan.evderen.material.MainScreenActivity")]
    public class FeedActivity : CustomActivity, IGoalManagementActivity
    {
        private const string TitleExtra = "FeedActivityTitle";
        private const string CategoryUidExtra = "TransactionsListExtra_CategoryUid";

        private RecyclerView _feedList;
        private FeedAdapter<ICard> _adapter;

        /// <summary>
        /// The intent carries no extras, so the feed opens unfiltered with the default title.
        /// </summary>
        public static Intent GetIntent(Context context)
        {
            return new Intent(context, typeof(FeedActivity));
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.feed);

            var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            // Without a title extra, the generic feed title is used.
            SupportActionBar.Title = Intent.GetStringExtra(TitleExtra) ?? Text.Current.Feed;

            var categoryUid = Intent.GetStringExtra(CategoryUidExtra);
            // a coin's feed: the feed filter holds that category while the screen is open
            if (!string.IsNullOrEmpty(categoryUid))
            {
                IoCContainer.Container.Resolve<global::Logic.Statistics.IStatisticsController>().ToDefaultWithCategory(categoryUid);
            }
            var dataManager = IoCContainer.Container.Resolve<IFeedAdapterDataManager>();
            // The data manager gets either no filter or a one-element array holding the category
            // uid.
            dataManager.Setup(this, string.IsNullOrEmpty(categoryUid) ? null : new[] { categoryUid });

            _adapter = new FeedAdapter<ICard>(new FeedRendererBuilder(), dataManager);
            _adapter.ShowRepeatTransactionDialog += ShowRepeatTransactionActivity;
            _adapter.ShowDebtPayOffActivity += ShowDebtPayOffActivity;
            _adapter.ScrollToPosition += position => _feedList.ScrollToPosition(position);
            // The undo action passed by the adapter runs only if the user taps Undo on the
            // snackbar.
            _adapter.ShowSnackBar += undo => Snackbar.Make(_feedList, Text.Current.TransactionDeleted, Snackbar.LengthLong)
                .SetAction(Text.Current.Undo, view => undo()).Show();

            var layoutManager = new LinearLayoutManager(this);
            _feedList = FindViewById<RecyclerView>(Resource.Id.feed_list);
            _feedList.SetLayoutManager(layoutManager);
            _feedList.SetAdapter(_adapter);
            _feedList.AddOnScrollListener(new FeedOnScrollListener(_adapter, layoutManager));
            // Drag flags 0 and swipe flags Start | End: rows can be swiped in both directions but
            // not dragged.
            new ItemTouchHelper(new FeedItemTouchCallback(this, 0, ItemTouchHelper.Start | ItemTouchHelper.End, _adapter))
                .AttachToRecyclerView(_feedList);
        }

        protected override void OnDestroy()
        {
            // Checks the same extra as OnCreate, so the reset happens only when the filter was
            // set.
            if (!string.IsNullOrEmpty(Intent.GetStringExtra(CategoryUidExtra)))
            {
                IoCContainer.Container.Resolve<global::Logic.Statistics.IStatisticsController>().ToDefault();
            }
            base.OnDestroy();
        }

        public void ShowEditTransactionActivity(string transactionUid)
        {
            var intent = new Intent(this, typeof(EditTransactionActivity));
            intent.PutExtra("EditTransactionExtra_TransactionUid", transactionUid);
            // The result is handled by OnEditTransactionResult once the edit screen finishes.
            StartForResult(intent, OnEditTransactionResult);
        }

        public void UpdateFeedSnippetCards()
        {
            _adapter.UpdateFeedSnippetCards();
        }

        private void ShowRepeatTransactionActivity(string transactionUid)
        {
            var intent = new Intent(this, typeof(EditTransactionActivity));
            intent.PutExtra("EditTransactionExtra_TransactionUid", transactionUid);
            intent.PutExtra("EditTransactionActivityRepeatTransaction", true);
            StartForResult(intent, (result, data) =>
            {
                // The swiped row is reset whatever the result, so a cancelled edit does not leave
                // it swiped.
                _adapter.CancelSwipeAction();
                if (result == Result.Ok)
                {
                    _adapter.ReloadData();
                }
            });
        }

        private void ShowDebtPayOffActivity(string transactionUid)
        {
            StartForResult(PayOffDebtTransactionActivity.GetIntent(this, transactionUid), (result, data) =>
            {
                _adapter.CancelSwipeAction();
                if (result == Result.Ok)
                {
                    // A paid-off debt updates only that transaction instead of reloading the feed.
                    _adapter.UpdateTransaction(transactionUid);
                }
            });
        }

        private void OnEditTransactionResult(Result result, Intent data)
        {
            // A cancel or a result without extras changes nothing.
            if (result != Result.Ok || data == null)
            {
                return;
            }

            var transactionUid = data.GetStringExtra("EditTransactionExtra_TransactionUid");
            // An update refreshes only the named transaction; any other operation reloads the
            // feed. Dates arrive as ticks and may be absent, in which case null goes to the
            // adapter.
            if (data.GetStringExtra("EditTransactionExtra_Operation") == "EditTransactionExtra_Update")
            {
                var ticks = data.GetLongArrayExtra("EditTransactionExtra_DatesToUpdate");
                _adapter.UpdateTransaction(transactionUid, ticks?.Select(t => new DateTime(t)));
            }
            else
            {
                _adapter.ReloadData();
            }
        }

        public void ShowAccountPicker(string goalUid, string amount, string budget)
        {
            var accounts = IoCContainer.Container.Resolve<ICategoryUiController>().Get(CategoryType.Account).ToList();
            // With no accounts there is nothing to close the goal into, so only an alert shows.
            if (accounts.Count == 0)
            {
                DialogHelper.ShowOkAlert(this, Text.Current.ChooseAccountAlert);
                return;
            }

            var goalService = IoCContainer.Container.Resolve<IGoalService>();
            var destinationUid = goalService.TryGetDestinationForClosing(goalUid);
            // An unknown destination gives -1, which Math.Max turns into 0, so the first account
            // is preselected.
            var checkedIndex = Math.Max(accounts.FindIndex(a => a.Uid == destinationUid), 0);
            DialogHelper.ShowOptionDialog(this, Text.Current.ChooseAccountAlert, accounts.Select(a => a.Name).ToArray(), checkedIndex,
                DialogTypeEnum.SingleChoice, Text.Current.AlertOK, Text.Current.CancelButton, (tag, index) =>
                {
                    // An index outside the account list closes nothing.
                    if (index < 0 || index >= accounts.Count)
                    {
                        return;
                    }
                    // The goal is closed into the chosen account, then the feed reloads to show
                    // the change.
                    goalService.CloseGoal(goalUid, accounts[index].Uid);
                    _adapter.ReloadData();
                });
        }

        public void OnGoalCancel()
        {
            // A cancelled goal changes the feed, so it is reloaded in full.
            _adapter.ReloadData();
        }
    }
}
