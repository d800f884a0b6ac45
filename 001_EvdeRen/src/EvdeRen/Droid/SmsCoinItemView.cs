/*
 * Shows one SMS entry: a coin, the name of its category and a delete button. SetMetaInfo stores
 * the SMS uid, shows the category name and passes the meta info to the coin. A Down touch starts a
 * 500 ms one-shot timer, and any other touch action stops it. Holding still past that time shows
 * the message as a toast near the coin for about 2.5 s. The delete button asks the parent
 * SmsItemsContainer to delete the stored uid.
 */
using Android.App;
using Android.OS;
using Android.Views.Animations;
using EvdeRen.Data;
using EvdeRen.Data.Sms;
using EvdeRen.Logic;
using EvdeRen.Logic.Categories;
using System;
using System.Timers;
using static EvdeRen.Droid.MultipleScreens;
using static EvdeRen.Droid.TouchHelper;
using static EvdeRen.Logic.IoCContainer;
using Timer = System.Timers.Timer;

namespace EvdeRen.Droid;

public class SmsCoinItemView : BaseItemView
{
    public SmsCoinItemView(IntPtr dnu, JniHandleOwnership jho) : base(dnu, jho) { }

    private TextView _sourceName;
    private SmsCoinView _coinView;
    private ImageButton _buttonDelete;

    private string _smsId;

    public Action<string> OnSmsDelete = (s) => { };
    /// <summary>
    /// Interval of 500 ms for the long-press check.
    /// </summary>
    private Timer _longClickTimer = new (500);

    public SmsCoinItemView(Context context)
    : base(context)
    {
        Initialize();
    }

    public SmsCoinItemView(Context context, IAttributeSet attr)
    : base(context, attr)
    {
        Initialize();
    }

    private void Initialize()
    {
        LayoutParameters = new LinearLayout.LayoutParams(ItemWidth, LayoutParams.MatchParent);
        LayoutInflater inflator = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
        inflator.Inflate(Resource.Layout.SmsCoinItemLayout, this);

        _sourceName = FindViewById<TextView>(Resource.Id.SmsSourceName);
        _coinView = FindViewById<SmsCoinView>(Resource.Id.SmsCoinView);
        _buttonDelete = FindViewById<ImageButton>(Resource.Id.SmsDeleteButton);

        _buttonDelete.Click += OnButtonDeleteClick;

        // A Handler created without arguments uses the looper of the thread running Initialize.
        // Elapsed runs on a pool thread, so Post moves OnLongClick back onto that looper.
        var handler = new Handler();
        // AutoReset false makes the timer fire at most once per Start.
        _longClickTimer.AutoReset = false;
        _longClickTimer.Elapsed += (sender, e) => {
            handler.Post(() => OnLongClick());

        };
    }

    public void SetMetaInfo(SmsMetaInfo smsMetaInfo)
    {
        _smsId = smsMetaInfo.Uid;

        var category = Container.Resolve<ICategoryUiController>().Get(smsMetaInfo.CategoryUid);
        // When no category is found for the uid, the label is left empty.
        _sourceName.Text = category != null ? category.Name : string.Empty;

        _coinView.SetMetaInfo(smsMetaInfo);
    }

    public void StopLongClickTimer()
    {
        _longClickTimer.Stop();
    }

    /// <summary>
    /// Forwards to the coin's touch behaviour; the default duration is 100.
    /// </summary>
    public override void TakeCoinOut(bool isCoinOut, int ms = 100)
    {
        _coinView.TouchBehavior.TakeCoinOut(isCoinOut, ms);
    }

    public override bool OnTouchEvent(MotionEvent e)
    {
        Console.WriteLine($" SmsCoinItemView :: OnTouchEvent ");

        // Every event other than Down, including Move, stops the timer, so any move reported
        // during a hold cancels the long press.
        if (e.Action == MotionEventActions.Down)
        {
            _longClickTimer.Start();
        }
        else
        {
            _longClickTimer.Stop();
        }

        // The delete button is tested before the coin, so a touch inside both goes to the button.
        if (OnTouchIfInside(e, _buttonDelete))
        {
            return true;
        }

        if (OnTouchIfInside(e, _coinView))
        {
            return true;
        }

        base.OnTouchEvent(e);
        return false;
    }

    public SmsMetaInfo GetSmsMetaInfo()
    {
        return _coinView.GetSmsMetaInfo();
    }

    private void OnButtonDeleteClick(object sender, System.EventArgs e)
    {
        // A second click that comes too fast is ignored.
        if (ClickHelper.PreventFastDoubleClick(sender))
        {
            return;
        }
        (FindParentItemsContainer() as SmsItemsContainer).OnSmsDelete(_smsId);
    }

    private void OnLongClick()
    {
        var message = _coinView.GetSmsMetaInfo().Message;
        var toast = Toast.MakeText(Context, message, ToastLength.Long);
        // The toast's top offset is the coin's Y plus half its measured height plus 4, so Y 300
        // and height 120 give 364.
        var l = _coinView.Location().Y + _coinView.MeasuredHeight / 2 + 4f;
        toast.SetGravity(GravityFlags.Top | GravityFlags.Center, 0, (int)l);
        toast.Show();
        // A one-shot threading timer cancels the toast after 2500 ms; its int.MaxValue period
        // keeps it from firing again.
        new System.Threading.Timer(_ =>
        {
            toast.Cancel();
        }, null, 2500, int.MaxValue);

    }
}
