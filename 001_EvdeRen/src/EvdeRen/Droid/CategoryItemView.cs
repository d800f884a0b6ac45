/*
 * Renders one category as a tile with a name, two amount lines and a coin, and turns touches and
 * coin drags into app actions. OnTouchEvent hands events to the drag overlay while a drag is
 * active. Otherwise it times a short tap to open the edit screen, and uses a one-shot timer so a
 * long press in edit mode starts a drag. Coins dragged from other category tiles or SMS tiles are
 * checked by IsCoinAcceptable, then gated by licence and limits in CanShowAddTransactionActivity
 * before the add-transaction screen opens. For SMS coins, the result of that screen either removes
 * the SMS or lowers its amount. SetCategory must run before most other members, since they read
 * _category.
 */
using System;
using System.Timers;
using System.Threading;
using System.Diagnostics;
using System.Linq;
using Android.Animation;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using EvdeRen.Data;
using EvdeRen.Data.Common;
using EvdeRen.Droid;
using EvdeRen.Data.Tags;
using EvdeRen.Logic;
using EvdeRen.Logic.Services;
using EvdeRen.Logic.License;
using EvdeRen.Logic.Categories;
using Evderen.Services.CommonLogic.Enums;
using Logic.Categories;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using AndroidX.Core.Content;
using AndroidX.DrawerLayout.Widget;
using EvdeRen.Droid.Premium;
using EvdeRen.Data.Sms;
using EvdeRen.Logic.Sms;
using Evderen.Services.CommonLogic.Sms.Parser;
using EvdeRen.Logic.Tags;
using Timer = System.Timers.Timer;

namespace EvdeRen.Droid
{
    /// <summary>
    /// Tile view for one category. Of the ICategoryDragEventListener members it implements, the two
    /// drag callbacks here do nothing.
    /// </summary>
    public class CategoryItemView : ItemView, ICategoryDragEventListener
    {
        /// <summary>
        /// Child views bound in Initialize from the inflated layout. They stay null for instances
        /// built through the handle constructor.
        /// </summary>
        TextView _textName;
        TextView _textAmount;
        TextView _textAmountDown;
        CoinView _coinView;
        ImageButton _buttonDelete;
        FrameLayout _buttonEditLayout;
        /// <summary>
        /// Set by SetCategory. Most handlers below dereference it, so SetCategory has to run before
        /// them.
        /// </summary>
        EvdeRen.Data.Category _category;

        /// <summary>
        /// Raw screen coordinates of the last Down event, passed to ActivateDrag when the long
        /// press fires.
        /// </summary>
        int _touchDownX;
        int _touchDownY;  

        /// <summary>
        /// Time of the last Down event. MinValue means no tap is pending, so a later Up cannot
        /// count as a click.
        /// </summary>
        DateTime _downEventTime = DateTime.MinValue;
        /// <summary>
        /// Colour given to SetCategory and read by SetAmountColor for Expense tiles.
        /// </summary>
        ExpenseColor _expenseColor;

        /// <summary>
        /// Created the first time UpdateLockIconVisibility needs it, then reused.
        /// </summary>
        private ImageView _lockIcon;
        /// <summary>
        /// Long-press timer. Initialize turns off AutoReset, so it fires once, 300 ms after Start,
        /// unless a later touch event stops it first.
        /// </summary>
        private Timer longClickTimer = new Timer(300);

        #region Dependencies

        /// <summary>
        /// These services come from IoCContainer in ResolveDependencies. Several methods below
        /// resolve other services at the call site instead.
        /// </summary>
        private ICategoryLimitsFactory categoryLimitsFactory;
        private ICategoryUiController categoryUiController;
        private ICurrencyService currencyService;
        private IPremiumActivityIntentFactory premiumActivityIntentFactory;
        private ITagControllerNew tagController;
        private ILogger logger;

        #endregion

        /// <summary>
        /// Used when the runtime wraps an existing Java object. It does not call Initialize, so
        /// child views and services are not set up on this path.
        /// </summary>
        public CategoryItemView(IntPtr dnu, JniHandleOwnership jho)
            : base(dnu, jho)
        {
        }

        public CategoryItemView(Context context) : base(context)
        {
            Initialize();
        }

        public CategoryItemView(Context context, IAttributeSet attr)
            : base(context, attr)
        {
            Initialize();
        }

        public bool IsCategory => true;

        public Data.Category Category => _category;

        /// <summary>
        /// Builds the tile: sets its size, resolves services, inflates the layout, binds child
        /// views and wires the long-press timer. The Handler created here binds to the looper of
        /// the calling thread, so this has to run on the UI thread.
        /// </summary>
        void Initialize()
        {
            LayoutParameters = new FrameLayout.LayoutParams(MultipleScreens.ItemWidth, ViewGroup.LayoutParams.MatchParent);
            ResolveDependencies();

            LayoutInflater inflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
            inflater.Inflate(Resource.Layout.CategoryItemView, this);

            _textName = FindViewById<TextView>(Resource.Id.textName);
            _textAmount = FindViewById<TextView>(Resource.Id.textAmount);
            _textAmountDown = FindViewById<TextView>(Resource.Id.textAmountDown);
            _coinView = FindViewById<CoinView>(Resource.Id.coinView);
            _buttonDelete = FindViewById<ImageButton>(Resource.Id.buttonDelete);
            _buttonDelete.Click += OnButtonDeleteClick;
            _buttonEditLayout = FindViewById<FrameLayout>(Resource.Id.buttonEditLayout);

            Typeface bold = TypeFaces.GetTypeFace(Context, "Roboto-Medium.ttf");
            // A single Medium typeface is shared by the name and both amount lines.
            _textName.Typeface = _textAmount.Typeface = _textAmountDown.Typeface  = bold;

            _coinView.LayoutParameters = new FrameLayout.LayoutParams(MultipleScreens.CoinDiameter, MultipleScreens.CoinDiameter);

            // Elapsed is raised on a thread-pool thread, so OnLongClick is posted through this
            // handler back to the thread that ran Initialize, where views may be touched.
            var handler = new Handler();
            longClickTimer.AutoReset = false;
            longClickTimer.Elapsed += (sender, e) =>
            {
                handler.Post(
                    () =>
                    {
                        OnLongClick();
                    });
            };
        }

        private void ResolveDependencies()
        {
            categoryLimitsFactory = IoCContainer.Container.Resolve<ICategoryLimitsFactory>();
            categoryUiController = IoCContainer.Container.Resolve<ICategoryUiController>();
            currencyService = IoCContainer.Container.Resolve<ICurrencyService>();
            premiumActivityIntentFactory = IoCContainer.Container.Resolve<IPremiumActivityIntentFactory>();
            tagController = IoCContainer.Container.Resolve<ITagControllerNew>();
            logger = IoCContainer.Container.Resolve<ILogger>();
        }

        /// <summary>
        /// Refreshes both amount lines from the stored _category as it is, whereas SetCategory
        /// reloads the category by Uid first. The amount colour is left unchanged.
        /// </summary>
        public void UpdateText()
        {
            string cash = currencyService.AmountDescription(_category, AmountDescriptionMode.Cash);
            string remaining = currencyService.AmountDescription(_category, AmountDescriptionMode.Remaining);

            _textAmount.Text = cash;
            _textAmountDown.Text = remaining;
        }

        /// <summary>
        /// Returns the absolute screen pixel position of the coin's top-left corner.
        /// GetLocationOnScreen fills the two-slot array with x, then y.
        /// </summary>
        public PointF GetCoinLocationOnScreen()
        {
            int[] locations = new int[2];
            _coinView.GetLocationOnScreen(locations);
            return new PointF(locations[0], locations[1]);
        }

        /// <summary>
        /// Order matters here. An active drag swallows every event first. Next, touches inside the
        /// coin (outside edit mode) or on the delete button (in edit mode) go to TouchHelper. Only
        /// the remaining events drive tap and long-press detection.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            // While a drag runs, every event goes to the overlay and is reported as consumed, so
            // no tap or long press can start here.
            if (MainScreenActivity.Current.CategoriesDragOverlay.IsDragActivated)
            {
                MainScreenActivity.Current.CategoriesDragOverlay.OnTouchEvent(e);
                return true;
            }

            if (EditMode == false && TouchHelper.OnTouchIfInside(e, _coinView))
                return true;

            if (EditMode && TouchHelper.OnTouchIfInside(e, _buttonDelete))
                return true;

            if (e.Action == MotionEventActions.Down)
            {
                _touchDownX = (int)e.RawX;
                _touchDownY = (int)e.RawY;

                // Reassigning Interval restarts the countdown of a timer that is still running, so
                // each new Down gets a full 300 ms.
                longClickTimer.Interval = longClickTimer.Interval;
                longClickTimer.Start();

                _downEventTime = DateTime.Now;
            }
            else
            {
                // Any non-Down event (Move, Up, Cancel) stops the timer, so a long press needs the
                // finger to stay down with no Move for 300 ms.
                longClickTimer.Stop();
            }
            // Move, Cancel and other non-Up events clear the tap time. Example: Down at 0 ms and
            // Up at 120 ms gives 120 < 300, so a click fires. Down, one Move, then Up measures
            // from MinValue, so no click fires.
            if (e.Action != MotionEventActions.Up && e.Action != MotionEventActions.Down)
                _downEventTime = DateTime.MinValue;

            if (e.Action == MotionEventActions.Up)
            {
                // An Up 300 ms or more after Down is not a tap; by then the long-press timer may
                // already have fired.
                if ((DateTime.Now - _downEventTime).TotalMilliseconds < 300)
                    OnClick();
            }

            // The base handler still receives the event, but false is returned whatever it does.
            base.OnTouchEvent(e);
            return false;
        }

        /// <summary>
        /// While an acceptable coin hovers over the tile, this coin opens as a hint. Inactive tiles
        /// ignore hovers entirely.
        /// </summary>
        public override void OnCoinOver(CoinEventArgs e)
        {
            if (IsActive == false)
                return;

            if ((e.source as SmsCoinItemView) is SmsCoinItemView smsItemView && IsCoinAcceptable(smsItemView))
                _coinView.TouchBehavior.OpenWhenCoinOver();

            if ((e.source as CategoryItemView) is CategoryItemView categoryItemView && IsCoinAcceptable(categoryItemView))
                _coinView.TouchBehavior.OpenWhenCoinOver();

            base.OnCoinOver(e);
        }
        void OnLongClick()
        {
            if (EditMode == false)
                return;

            MainScreenActivity.Current.CategoriesDragOverlay.ActivateDrag(_category, this, _touchDownX, _touchDownY);
        }

        /// <summary>
        /// On leaving, an SMS coin closes this coin without the acceptability check used on hover.
        /// Category coins are checked the same way as in OnCoinOver.
        /// </summary>
        public override void OnCoinOut(CoinEventArgs e)
        {
            if (IsActive == false)
                return;

            if (e.source is SmsCoinItemView)
                _coinView.TouchBehavior.CloseWhenCoinOut(100);

            if ((e.source as CategoryItemView) is CategoryItemView categoryItemView && IsCoinAcceptable(categoryItemView))
                _coinView.TouchBehavior.CloseWhenCoinOut(100);

            base.OnCoinOut(e);
        }

        /// <summary>
        /// Decides whether a coin may land here. It returns true only for an active tile and a
        /// source accepted by IsCoinAcceptable; any other source type is refused.
        /// </summary>
        public override bool OnCoinDropping(CoinEventArgs e)
        {
            if (!IsActive)
                return false;

            if ((e.source as SmsCoinItemView) is SmsCoinItemView smsItemView)
            {
                System.Console.WriteLine(" ************* CategoryItemView :: OnCoinDropping:SMS META INFO NOT NULL");
                return IsCoinAcceptable(smsItemView);
            }

            if ((e.source as CategoryItemView) is CategoryItemView categoryItemView)
                return IsCoinAcceptable(categoryItemView);

            return false;
        }

        /// <summary>
        /// Handles a coin that has landed: plays the sound, closes this coin after 10 ms and, if
        /// the licence gate allows, opens the matching add-transaction screen. For SMS coins the
        /// source category comes from the SMS record's CategoryUid; for category coins it comes
        /// from the dragged tile.
        /// </summary>
        public override void OnCoinDropped(CoinEventArgs e)
        {
            if (!IsActive)
                return;

            SoundHelper.PlaySoundAsync(Resource.Sound.coin_sound);

            if ((e.source as SmsCoinItemView) is SmsCoinItemView smsItemView)
            {
                SmsMetaInfo sms = smsItemView.GetSmsMetaInfo();

                Category sourceCategory =
                    IoCContainer.Container.Resolve<ICategoryUiController>().Get(sms.CategoryUid);

                Category destinationCategory = this.Category;

                _coinView.TouchBehavior.CloseWhenCoinOut(10);

                // Null is passed as the source view. An Income-linked SMS therefore never counts
                // as Free in the licence gate: unless licensed or stopped by limits first, it
                // leads to the premium screen.
                if (CanShowAddTransactionActivity(null, sourceCategory, destinationCategory))
                    ShowAddSmsTransactionActivity(sourceCategory.Uid, destinationCategory.Uid, sms);
            }

            if ((e.source as CategoryItemView) is CategoryItemView categoryItemView)
            {
                Category sourceCategory = categoryItemView.Category;
                Category destinationCategory = this.Category;

                _coinView.TouchBehavior.CloseWhenCoinOut(10);

                if (CanShowAddTransactionActivity(categoryItemView, sourceCategory, destinationCategory))
                    ShowAddTransactionActivity(sourceCategory.Uid, destinationCategory.Uid);
            }
        }

        /// <summary>
        /// Licence gate run before the add-transaction screen; when it returns false it has already
        /// started another screen. Licensed users pass. Debt at either end opens the premium
        /// screen. An Income source, or an Expense or AccumulateFree destination, must pass the
        /// limits check for its type and then needs a Free category. All other pairs pass.
        /// </summary>
        public bool CanShowAddTransactionActivity(CategoryItemView sourceItemView, Category source, Category destination)
        {
            if (IoCContainer.Container.Resolve<ILicenseManager>().HasLicense)
                return true;

            if (source.CategoryType == CategoryType.Debt || destination.CategoryType == CategoryType.Debt)
            {
                Intent intent = premiumActivityIntentFactory.Create(Context, EvdeRen.Premium.PremiumFromScreenEnum.Default);

                Context.StartActivity(intent);
                return false;
            }

            // The Income source is checked before the destination, so any pair with an Income
            // source is judged on the Income side only. Example: unlicensed Account to a non-Free
            // Expense with limits not reached opens the premium screen and returns false. Account
            // to Account returns true.
            if (source.CategoryType == CategoryType.Income || (destination.CategoryType == CategoryType.Expense || destination.CategoryType == CategoryType.AccumulateFree))
            {
                CategoryType categoryType;
                CategoryItemView categoryToBlock;

                if (source.CategoryType == CategoryType.Income)
                {
                    categoryToBlock = sourceItemView;
                    categoryType = CategoryType.Income;
                }
                else
                {
                    categoryToBlock = this;
                    // AccumulateFree destinations are counted against the Expense limits.
                    categoryType = CategoryType.Expense;
                }

                if (categoryLimitsFactory.FromType(categoryType).IsCategoryTypeFreeEnough() == false)
                {
                    Intent intent = new Intent(Context, typeof(BlockCategoryActivity));
                    // The limited type is passed to the block screen as an int extra.
                    intent.PutExtra("bloc_category_type", (int)categoryType);
                    Context.StartActivity(intent);

                    return false;
                }

                // The category checked is the Income source view or, otherwise, this destination
                // tile. A null source view, as with SMS drops, never passes here.
                if (categoryToBlock != null && categoryToBlock.Category.Free)
                    return true;

                Intent intentDialog = premiumActivityIntentFactory.Create(Context, EvdeRen.Premium.PremiumFromScreenEnum.Default);

                Context.StartActivity(intentDialog);
                return false;
            }
            return true;
        }

        /// <summary>
        /// For Income, Expense or Debt categories with no licence, where the category is not Free
        /// or is Debt, this shows a lock, dims the tile and returns true. Licensed users' tiles of
        /// those types, and unlicensed Free Income or Expense tiles, are undimmed and their lock
        /// hidden. All other types are left untouched and return false.
        /// </summary>
        public bool UpdateLockIconVisibility()
        {
            if (Category.CategoryType == CategoryType.Income || Category.CategoryType == CategoryType.Expense || Category.CategoryType == CategoryType.Debt)
            {
                if (IoCContainer.Container.Resolve<ILicenseManager>().HasLicense == false)
                {
                    if (Category.Free == false || Category.CategoryType == CategoryType.Debt)
                    {
                        // The icon is added to the view only once; later calls just refresh its
                        // image and layout parameters.
                        if (_lockIcon == null)
                        {
                            _lockIcon = CreateLockIcon(_lockIcon);

                            this.AddView(_lockIcon);
                        }
                        else
                        {
                            int id = GetResource();
                            _lockIcon.SetImageResource(id);
                            _lockIcon.LayoutParameters = GenerateLp();
                        }

                        _lockIcon.Visibility = ViewStates.Visible;

                        _textName.Alpha = 0.5f;
                        _textAmount.Alpha = 0.5f;
                        _textAmountDown.Alpha = 0.5f;

                        _coinView.UpdateViewOpacity(true);

                        return true;
                    }
                }

                _textName.Alpha = 1;
                _textAmount.Alpha = 1;
                _textAmountDown.Alpha = 1;
                _coinView.UpdateViewOpacity(false);
                HideLock();
            }

            return false;
        }

        /// <summary>
        /// Invisible keeps the icon's space in the layout, unlike Gone.
        /// </summary>
        private void HideLock()
        {
            if (_lockIcon != null)
                _lockIcon.Visibility = ViewStates.Invisible;
        }

        /// <summary>
        /// Opens the SMS add-transaction screen with both category Uids and the SMS Uid. The
        /// callback keeps destUid and the SMS record for use when the screen returns.
        /// </summary>
        void ShowAddSmsTransactionActivity(string sourceUid, string destUid, SmsMetaInfo sms)
        {
            Intent intent = new Intent(Context, typeof(AddSmsTransactionActivity));
            intent.PutExtra("AddTransactionExtra_SourceCategoryUid", sourceUid);
            intent.PutExtra("AddTransactionExtra_DestinationCategoryUid", destUid);
            intent.PutExtra("AddTransactionExtra_SmsInfoUid", sms.Uid);

            ((MainScreenActivity)Context).StartForResult(intent, (result, resultIntent) => HandleAddSmsTranctionActivityResult(result, resultIntent, destUid, sms));
        }

        /// <summary>
        /// On Ok, compares the SMS amount with what the new transaction put into the destination.
        /// The SMS amount is first converted to the destination currency and rounded to 2 places.
        /// Any remainder is converted back to the SMS currency and stays on the SMS coin; otherwise
        /// the SMS is marked as added, sent and deleted. Other results do nothing.
        /// </summary>
        private void HandleAddSmsTranctionActivityResult(Android.App.Result result, Intent resultIntent, string destUid, SmsMetaInfo sms)
        {
            if (result == Android.App.Result.Ok)
            {
                string transactionUid = resultIntent.GetStringExtra("EditTransactionExtra_TransactionUid");
                Transaction tr = IoCContainer.Container.Resolve<ITransactionController>().Get(transactionUid);

                var destCategory = categoryUiController.Get(destUid);
                var linkedCategory = categoryUiController.Get(sms.CategoryUid);

                // Example in a single currency: an SMS of 100.00 and a transaction of 60.00 give
                // 40.00, so the coin stays with 40.00. A transaction of 100.00 or more gives 0 or
                // less and removes the coin.
                decimal amount = Math.Round(Math.Round(IoCContainer.Container.Resolve<ICurrencyService>().ConvertToAnotherCurrency(sms.Amount, sms.Currency, destCategory.CurrencyId), 2) - tr.DestinationAmount, 2);

                if (amount <= 0)
                {
                    // The fields are filled before DeleteSmsCoinAfterAddTransaction sends the
                    // record. A failure in UpdateSmsInfo is only logged, so the deletion still
                    // happens.
                    UpdateSmsInfo(sms, tr, destCategory, linkedCategory);

                    DeleteSmsCoinAfterAddTransaction(sms);
                }
                else
                {
                    amount = Math.Round(IoCContainer.Container.Resolve<ICurrencyService>().ConvertToAnotherCurrency(amount, destCategory.CurrencyId, sms.Currency), 2);

                    UpdateSmsCoinAfterAddTransaction(sms, amount);
                }
            }
        }

        /// <summary>
        /// Copies the chosen destination, the linked category name and the tag names onto the SMS
        /// record. Tags come from TagLine split on commas with empty entries dropped. Each entry is
        /// looked up with tagController.Get, keeping the tag's name, or the raw text if none is
        /// found, and the results are joined with semicolons. Example: "a,,b" where only "a"
        /// resolves to "Food" gives "Food;b".
        /// </summary>
        private void UpdateSmsInfo(SmsMetaInfo sms, Transaction trans, Category destCategory, Category linkedCategory)
        {
            try
            {
                // Split runs first, so a null TagLine throws before any field is set, and the
                // catch leaves the record unchanged.
                string[] tags = trans.TagLine.Split(new string[] { ",", }, StringSplitOptions.RemoveEmptyEntries);

                sms.CategoryName = linkedCategory!.Name;
                sms.ChosenCategoryName = destCategory.Name;
                // The category type is stored as the text of its numeric enum value.
                sms.ChosenCategoryType = ((int)destCategory.CategoryType).ToString();
                sms.ChosenCategoryUid = destCategory.Uid;
                sms.TagNames = 
                    string.Join(";", 
                        tags
                            .Select(tag => 
                                {
                                    TagNew? t = tagController.Get(tag);
                                    return t == null ? tag : t.Name;
                                })
                            .ToArray());
            }
            catch (Exception e)
            {
                // Any exception is reported and swallowed, so the caller goes on.
                logger.Report(e, "WAAAAAA!!!!@! EXCEPTION WITH SENDING SMS INFO TO SERVER WAAAA");
            }
        }

        /// <summary>
        /// Opens the plain add-transaction screen for a category-to-category drop. On an Ok result,
        /// the main screen shows its subscription activity.
        /// </summary>
        void ShowAddTransactionActivity(string sourceUid, string destUid)
        {
            System.Console.WriteLine(" ///////// CategoryItemView :: ShowAddTransactionActivity /////////");
            Intent intent = new Intent(Context, typeof(AddTransactionActivity));
            intent.PutExtra("AddTransactionExtra_SourceCategoryUid", sourceUid);
            intent.PutExtra("AddTransactionExtra_DestinationCategoryUid", destUid);

            ((MainScreenActivity)Context).StartForResult(intent, (result, resultIntent) =>
            {
                if (result == Android.App.Result.Ok)
                {
                    MainScreenActivity.Current.ShowSubscriptionActivity();
                }
            });
        }

        /// <summary>
        /// Status is set before sending so the server receives the added state. The local record is
        /// then deleted by Uid.
        /// </summary>
        private void DeleteSmsCoinAfterAddTransaction(SmsMetaInfo sms)
        {
            sms.Status = SmsParsingStatus.AddedToCategory;

            System.Console.WriteLine($"{nameof(DeleteSmsCoinAfterAddTransaction)}{sms}");

            IoCContainer.Container.Resolve<ISmsService>().SendSmsToServer(sms);
            IoCContainer.Container.Resolve<ISmsService>().DeleteIfExists(sms.Uid);
        }

        /// <summary>
        /// diff is already in the SMS currency; only the amount changes before the record is saved.
        /// </summary>
        private void UpdateSmsCoinAfterAddTransaction(SmsMetaInfo sms, decimal diff)
        {
            sms.Amount = diff;

            IoCContainer.Container.Resolve<ISmsService>().Update(sms);
        }

        /// <summary>
        /// A tap opens the edit screen only in edit mode and never for Goal categories. The tap is
        /// logged to analytics before the screen opens.
        /// </summary>
        void OnClick()
        {
            if (EditMode == false)
                return;

            if (Category.CategoryType == CategoryType.Goal)
                return;

            IoCContainer.Container.Resolve<IAnalyticsService>().LogEvent(AnalyticEventEnum.EditCategoryClicked);

            Intent intent = new Intent(Context, typeof(EditCategoryActivity));
            intent.PutExtra("EditCategoryExtra_CategoryType", (int)_category.CategoryType);
            intent.PutExtra("EditCategoryExtra_CategoryUid", _category.Uid);

            ((MainScreenActivity)Context).StartActivity(intent);
        }

        /// <summary>
        /// Ignores a second press within 500 ms, then asks for confirmation. AccumulateFree tiles
        /// get a two-choice dialog routed to OnDeleteGoalDialogClosed; all others get a
        /// three-choice dialog routed to OnDeleteDialogClosed.
        /// </summary>
        void OnButtonDeleteClick(object sender, EventArgs e)
        {
            if (ClickHelper.PreventFastDoubleClick(sender, 500))
                return;

            if (_category.CategoryType == CategoryType.AccumulateFree)
            {
                DialogHelper.ShowAlert(
                    Context as FragmentActivity,
                    string.Format(
                        Data.Text.Current.SureWantToReturnAccumulated,
                        _category.Name
                    ),
                    string.Empty,
                    Data.Text.Current.Yes,
                    Data.Text.Current.CancelButton,
                    string.Empty,
                    OnDeleteGoalDialogClosed,
                    string.Empty,
                    false,
                    true);
            }
            else
            {
                DialogHelper.ShowAlert(
                    Context as FragmentActivity,
                    string.Format(
                        Data.Text.Current.DeleteMessage,
                        _category.Name
                    ),
                    string.Empty,
                    Data.Text.Current.DeleteOnlyIcon,
                    Data.Text.Current.DeleteAllTransactions,
                    Data.Text.Current.CancelButton,
                    OnDeleteDialogClosed,
                    string.Empty,
                    true,
                    true);
            }
        }

        /// <summary>
        /// Only the positive choice deletes, passing true so the transactions go too; any other
        /// choice does nothing.
        /// </summary>
        private void OnDeleteGoalDialogClosed(ActionButtonEnum action)
        {
            switch (action)
            {
                case ActionButtonEnum.Positive:
                    DeleteCategory(true);
                    break;
            }
        }

        /// <summary>
        /// Analytics is logged for every choice, including cancel. Positive deletes the category
        /// but keeps its transactions. Negative deletes the transactions as well and refreshes
        /// notifications. Other choices do nothing more.
        /// </summary>
        void OnDeleteDialogClosed(ActionButtonEnum action)
        {
            IoCContainer.Container.Resolve<IAnalyticsService>().LogEvent(AnalyticEventEnum.PressDeleteCategory);

            switch (action)
            {
                case ActionButtonEnum.Positive:
                    DeleteCategory(false);
                    break;
                case ActionButtonEnum.Negative:
                    DeleteCategory(true);

                    IoCContainer.Container.Resolve<INotificationService>().UpdateNotifications();
                    break;
            }
        }

        /// <summary>
        /// Shows a progress dialog, then works on a thread-pool thread: it first updates the
        /// container's item orders, then deletes through the controller. The dialog is dismissed on
        /// the UI thread only when Context is an AppCompatActivity.
        /// </summary>
        void DeleteCategory(bool deleteTransactions)
        {
            Android.App.ProgressDialog progress = DialogHelper.ShowProgress(Context, Data.Text.Current.SavingChanges, false);

            ThreadPool.QueueUserWorkItem(
                state =>
                {
                    (FindParentItemsContainer() as ItemsContainer).UpdateOrdersAfterCategoryDeleted(_category);

                    categoryUiController.Delete(_category, deleteTransactions);

                    if (this.Context is AndroidX.AppCompat.App.AppCompatActivity activity)
                    {
                        activity.RunOnUiThread(
                            () =>
                            {
                                DialogHelper.DismissProgress(progress);
                            }
                        );
                    }
                }
            );
        }

        /// <summary>
        /// Drop rules: never onto the tile itself and never onto a closed goal. SMS coins may land
        /// on Account, Custom, Debt, Expense or AccumulateFree. Category coins follow the pairs
        /// below, so Expense, AccumulateFree and Goal never act as sources, while Income and Goal
        /// are never destinations.
        /// </summary>
        private bool IsCoinAcceptable(BaseItemView source)
        {
            if (source == this)
                return false;

            if (_category.GoalClosed)
                return false;

            // An SMS coin over any other type falls through to the category checks, which do not
            // match it, so it is refused.
            if (source is SmsCoinItemView)
            {
                if (_category.CategoryType == CategoryType.Account ||
                    _category.CategoryType == CategoryType.Custom ||
                    _category.CategoryType == CategoryType.Debt ||
                    _category.CategoryType == CategoryType.Expense ||
                    _category.CategoryType == CategoryType.AccumulateFree)
                {
                    return true;
                }
            }

            if ((source as CategoryItemView) is CategoryItemView categoryItemView)
            {
                CategoryType sourceType = categoryItemView.Category.CategoryType;
                CategoryType destinationType = _category.CategoryType;

                // An Income coin can only go into Account or Custom.
                if (sourceType == CategoryType.Income && destinationType == CategoryType.Account)
                    return true;

                if (sourceType == CategoryType.Income && destinationType == CategoryType.Custom)
                    return true;

                if (sourceType == CategoryType.Account && destinationType == CategoryType.Expense)
                    return true;

                if (sourceType == CategoryType.Account && destinationType == CategoryType.Custom)
                    return true;

                if (sourceType == CategoryType.Custom && destinationType == CategoryType.Account)
                    return true;

                if (sourceType == CategoryType.Custom && destinationType == CategoryType.Expense)
                    return true;

                if (sourceType == CategoryType.Custom && destinationType == CategoryType.Custom)
                    return true;

                if (sourceType == CategoryType.Account && destinationType == CategoryType.Account)
                    return true;

                if (sourceType == CategoryType.Account && destinationType == CategoryType.Debt)
                    return true;

                if (sourceType == CategoryType.Custom && destinationType == CategoryType.Debt)
                    return true;

                // Debt can pay into Account, Expense or Custom, but not into Debt or
                // AccumulateFree.
                if (sourceType == CategoryType.Debt && destinationType == CategoryType.Account)
                    return true;

                if (sourceType == CategoryType.Debt && destinationType == CategoryType.Expense)
                    return true;

                if (sourceType == CategoryType.Debt && destinationType == CategoryType.Custom)
                    return true;

                // Only Account and Custom can feed an AccumulateFree category.
                if ((sourceType == CategoryType.Account || sourceType == CategoryType.Custom) && destinationType == CategoryType.AccumulateFree)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Delegates to the coin's touch behaviour, passing isCoinOut and ms unchanged.
        /// </summary>
        public override void TakeCoinOut(bool isCoinOut, int ms = 100)
        {
            _coinView.TouchBehavior.TakeCoinOut(isCoinOut, ms);
        }

        /// <summary>
        /// The drag callbacks are empty; this tile reacts to drags only through the coin events
        /// above.
        /// </summary>
        public void OnDragOver(CategoryDragEventArgs e)
        {
        }

        public void OnDragOut(CategoryDragEventArgs e)
        {
        }

        /// <summary>
        /// Maps the category to a broad kind: Debt, Custom and Goal count as Account, and Expense
        /// and AccumulateFree count as Expense. Anything else, such as Income or Account, maps to
        /// itself.
        /// </summary>
        public CategoryType GetItemType()
        {
            if (_category.CategoryType == CategoryType.Debt || _category.CategoryType == CategoryType.Custom || _category.CategoryType == CategoryType.Goal)
                return CategoryType.Account;

            if (_category.CategoryType == CategoryType.Expense || _category.CategoryType == CategoryType.AccumulateFree)
                return CategoryType.Expense;
            else
                return _category.CategoryType;
        }

        /// <summary>
        /// Goal tiles get no delete or edit controls in edit mode.
        /// </summary>
        public override void EnableEditMode()
        {
            base.EnableEditMode();

            _buttonDelete.Visibility = _category.CategoryType == CategoryType.Goal ? ViewStates.Gone : ViewStates.Visible;
            _buttonEditLayout.Visibility = _category.CategoryType == CategoryType.Goal ? ViewStates.Gone : ViewStates.Visible;
        }

        public override void DisableEditMode()
        {
            base.DisableEditMode();

            _buttonDelete.Visibility = ViewStates.Gone;
            _buttonEditLayout.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Stores the colour and category first, because SetAmountColor reads them. The amounts
        /// come from a fresh copy fetched by Uid, while the name and the coin use the passed
        /// object. Debt tiles also get their indicator.
        /// </summary>
        public void SetCategory(Data.Category category, ExpenseColor color)
        {
            _expenseColor = color;
            _category = category;

            _textName.Text = category.Name;

            Data.Category upCategory = categoryUiController.Get(_category.Uid);

            _textAmount.Text = currencyService.AmountDescription(upCategory, AmountDescriptionMode.Cash);

            SetAmountColor();

            _textAmountDown.Text = currencyService.AmountDescription(upCategory, AmountDescriptionMode.Remaining);

            _coinView.SetCategory(category, color, false);

            if (category.CategoryType == CategoryType.Debt)
                UpdateDebtIndicator(category.Amount);
        }

        /// <summary>
        /// Finds the indicator by its tag or, on first use, creates it 25 dp below the top and 20
        /// dp from the right. Zero or positive amounts show red and negative ones green, so 0 gives
        /// red. The elapsed time is written to the console.
        /// </summary>
        public void UpdateDebtIndicator(decimal amount)
        {
            Stopwatch timer = Stopwatch.StartNew();

            ImageView debtIndicator = (ImageView)FindViewWithTag("debt_indicator_tag");

            if (debtIndicator == null)
            {
                debtIndicator = new ImageView(Context);

                FrameLayout.LayoutParams lp = new FrameLayout.LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
                lp.SetMargins(0, MultipleScreens.DpToPx(25), MultipleScreens.DpToPx(20), 0);
                lp.Gravity = GravityFlags.Top | GravityFlags.Right;

                debtIndicator.LayoutParameters = lp;
                debtIndicator.Tag = "debt_indicator_tag";

                AddView(debtIndicator);
            }

            if (amount >= 0)
                debtIndicator.SetBackgroundResource(Resource.Drawable.indicator_red);
            else
                debtIndicator.SetBackgroundResource(Resource.Drawable.indicator_green);

            timer.Stop();
            System.Console.WriteLine($" ******** CategoryItemView :: UpdateDebtIndicator MS = {timer.ElapsedMilliseconds}");
        }

        /// <summary>
        /// Colours only the cash line, by category type. For Expense the colour depends on the
        /// coloured-expenses setting and the tile colour. Goal, and any colour not listed, keep the
        /// current text colour.
        /// </summary>
        private void SetAmountColor()
        {
            switch (Category.CategoryType)
            {
                case CategoryType.Income:
                    _textAmount.SetTextColor(Resources.GetColor(Resource.Color.income));
                    break;
                case CategoryType.Account:
                case CategoryType.Custom:
                case CategoryType.Debt:
                    _textAmount.SetTextColor(Resources.GetColor(Resource.Color.expense_text_color));
                    break;
                case CategoryType.Expense:
                    if (IoCContainer.Container.Resolve<ISettingsService>().ColoredExpensesEnabled)
                    {
                        switch (_expenseColor)
                        {
                            case ExpenseColor.Violet:
                            case ExpenseColor.Green:
                                _textAmount.SetTextColor(Resources.GetColor(Resource.Color.white_50));
                                break;
                            case ExpenseColor.Blue:
                                _textAmount.SetTextColor(Resources.GetColor(Resource.Color.expense_text_color_255));
                                break;
                            case ExpenseColor.Brown:
                            case ExpenseColor.Natural:
                                _textAmount.SetTextColor(Resources.GetColor(Resource.Color.white));
                                break;
                            case ExpenseColor.Orange:
                                _textAmount.SetTextColor(Resources.GetColor(Resource.Color.expense_text_color_255));
                                break;
                        }
                    }
                    else
                        _textAmount.SetTextColor(Resources.GetColor(Resource.Color.white_50));
                    break;
                case CategoryType.AccumulateFree:
                    _textAmount.SetTextColor(Resources.GetColor(Resource.Color.transactions_stat_income));
                    break;
            }
        }
    }
}
