/*
 * Shows a five-star rating prompt. A high rating sends the user to the store page, and a low
 * rating reveals a feedback box that sends an email. NewInstance logs that the prompt was
 * requested and stores its texts in Arguments. OnCreateDialog resets the transaction counter,
 * increments the shown counter, and wires the stars and buttons. Sending feedback and opening the
 * store both mark the prompt as shown in settings. The plain positive button only reports Positive
 * and closes.
 */
using Android.Content;
using Android.Net;
using Uri = Android.Net.Uri;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.App;
using AndroidX.Fragment.App;
using Logic;
using Java.Lang;
using System.Threading;
using EvdeRen.Data;
using EvdeRen.Logic;
using EvdeRen.Droid.Utils;

namespace EvdeRen.Droid
{
    public class RateUsDialog : DialogFragment
    {
        /// <summary>
        /// A fixed threshold exposed as a static property; nothing in this class reads it.
        /// </summary>
        public static int TransactionsTillPrompt
        {
            get
            {
                return 15;
            }
        }

        /// <summary>
        /// The analytics event is logged here, when the dialog object is created, rather than when
        /// it is shown.
        /// </summary>
        public static RateUsDialog NewInstance(string content, string title, string positiveBtn, string sendBtn)
        {
            IoCContainer.Container.Resolve<IAnalyticsService>().LogEvent(AnalyticEventEnum.RateUpPopup);

            var dialog = new RateUsDialog();

            var bundle = new Bundle();
            bundle.PutString("dialog_content", content);
            bundle.PutString("dialog_title", title);
            bundle.PutString("dialog_positive_btn", positiveBtn);
            bundle.PutString("dialog_send_btn", sendBtn);

            dialog.Arguments = bundle;

            return dialog;
        }

        public event System.Action<ActionButtonEnum> Callback = (ActionButtonEnum btn) => { };

        private string _titleText;

        private string _contentText;

        private string _positiveBtnText;

        private string _sendBtnText;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            this._titleText = this.Arguments.GetString("dialog_title");
            this._contentText = this.Arguments.GetString("dialog_content");
            this._positiveBtnText = this.Arguments.GetString("dialog_positive_btn");
            this._sendBtnText = this.Arguments.GetString("dialog_send_btn");
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            this.Dialog.SetCanceledOnTouchOutside(true);

            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        public override Android.App.Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            // These settings change each time the dialog is built. A recreated fragment therefore
            // resets the transaction count again and counts as another showing.
            IoCContainer.Container.Resolve<ISettingsService>().TransactionOperationsCount = 0;
            IoCContainer.Container.Resolve<ISettingsService>().RateUsPopupShownCount += 1;

            var view = this.Activity.LayoutInflater.Inflate(Resource.Layout.dialog_rate_us_and_send_feedback, null);
            var titleTextView = view.FindViewById<TextView>(Resource.Id.dialog_title);
            titleTextView.Text = this._titleText;
            titleTextView.Visibility = string.IsNullOrEmpty(this._titleText) ? ViewStates.Gone : ViewStates.Visible;
            var contentTextView = view.FindViewById<TextView>(Resource.Id.dialog_content);
            contentTextView.Text = this._contentText;
            var feedbackTextView = view.FindViewById<TextView>(Resource.Id.rate_us_send_feedback_tv);
            feedbackTextView.Text = Text.Current.RateUsDescribeProblem;
            var sendLayout = view.FindViewById<LinearLayout>(Resource.Id.rate_us_send_layout);
            var sendBtnLayout = view.FindViewById<LinearLayout>(Resource.Id.rate_us_send_btn_layout);

            var star1Btn = view.FindViewById<ImageButton>(Resource.Id.rate_us_star_1);
            var star2Btn = view.FindViewById<ImageButton>(Resource.Id.rate_us_star_2);
            var star3Btn = view.FindViewById<ImageButton>(Resource.Id.rate_us_star_3);
            var star4Btn = view.FindViewById<ImageButton>(Resource.Id.rate_us_star_4);
            var star5Btn = view.FindViewById<ImageButton>(Resource.Id.rate_us_star_5);

            var stars = new ImageButton[] { star1Btn, star2Btn, star3Btn, star4Btn, star5Btn };

            // Each star's Tag holds its index from 0 to 4. The shared click handler reads the
            // index back from the sender rather than from the loop variable.
            for (int i = 0; i < 5; i++)
            {
                stars[i].Tag = i;
                stars[i].Click += delegate (object sender, System.EventArgs e)
                {
                    var currentStar = (int)((sender as ImageButton).Tag);
                    // Stars up to and including the tapped one are filled and the rest are
                    // emptied. Tapping the third star (index 2) fills indices 0 to 2 and empties 3
                    // and 4.
                    for (int j = 0; j <= currentStar; j++)
                    {
                        stars[j].SetBackgroundDrawable(this.Resources.GetDrawable(Resource.Drawable.ic_rate_star_full));
                    }
                    for (int k = currentStar + 1; k < 5; k++)
                    {
                        stars[k].SetBackgroundDrawable(this.Resources.GetDrawable(Resource.Drawable.ic_rate_star_empty));
                    }

                    // Indices 0 to 2, meaning one to three stars, reveal the feedback field and
                    // send button. Four or five stars go to the store instead.
                    if (currentStar < 3)
                    {
                        sendLayout.Visibility = ViewStates.Visible;
                        sendBtnLayout.Visibility = ViewStates.Visible;

                        IoCContainer.Container.Resolve<IAnalyticsService>().LogEvent(AnalyticEventEnum.RateUpInnerPopup);
                    }
                    else
                    {

                        // The timer fires once after 100 ms, leaving the filled stars visible
                        // briefly, and its period of int.MaxValue ms keeps it from firing again in
                        // practice. The callback runs off the UI thread, so the work is posted
                        // back with RunOnUiThread.
                        var timer = new Timer((state) =>
                        {
                            this.Activity.RunOnUiThread(() =>
                            {
                                IoCContainer.Container.Resolve<IAnalyticsService>().LogEvent(AnalyticEventEnum.MarketOpenFromRateUpPopup);
                                LaunchMarket();
                                IoCContainer.Container.Resolve<ISettingsService>().IsRateUsPopupShown = true;
                                this.Dismiss();
                            });
                        }, null, 100, int.MaxValue);

                    }
                };
            }

            var edittext = view.FindViewById<EditText>(Resource.Id.rate_us_send_et);
            var sendBtn = view.FindViewById<Button>(Resource.Id.rate_us_send_btn);
            sendBtn.Text = this._sendBtnText;
            // Sends the typed text by email, reports Send, marks the prompt as shown and then
            // dismisses, in that order.
            sendBtn.Click += delegate { IoCContainer.Container.Resolve<IMailSender>().Send(Text.Current.MailSubjectText, edittext.Text, string.Empty, "feedback@app.example", this.Activity); this.Callback(ActionButtonEnum.Send); IoCContainer.Container.Resolve<ISettingsService>().IsRateUsPopupShown = true; this.Dismiss(); };

            view.FindViewById<Button>(Resource.Id.dialog_neutral_btn).Visibility = ViewStates.Gone;
            view.FindViewById<Button>(Resource.Id.dialog_negative_btn).Visibility = ViewStates.Gone;
            var positiveButton = view.FindViewById<Button>(Resource.Id.dialog_positive_btn);
            positiveButton.Text = this._positiveBtnText;
            positiveButton.Visibility = string.IsNullOrEmpty(this._positiveBtnText) ? ViewStates.Gone : ViewStates.Visible;
            // Unlike the send and store paths, this does not set IsRateUsPopupShown. It only
            // reports Positive and closes.
            positiveButton.Click += delegate { this.Callback(ActionButtonEnum.Positive); this.Dismiss(); };

            return new Android.App.AlertDialog.Builder(this.Activity).SetView(view).Create();
        }


        /// <summary>
        /// Both intents are built up front from the app's package name. The web intent is started
        /// only if no activity can handle the market URI.
        /// </summary>
        private void LaunchMarket()
        {
            Uri uri = Uri.Parse("market://details?id=" + this.Activity.ApplicationContext.PackageName);
            Intent myAppLinkToMarket = new Intent(Intent.ActionView, uri);
            // in case google play isn't installed
            Intent webIntent = new Intent(Intent.ActionView, Uri.Parse("https://play.google.com/store/apps/details?id=" + this.Activity.ApplicationContext.PackageName));
            try
            {
                StartActivity(myAppLinkToMarket);
            }
            catch (ActivityNotFoundException)
            {
                StartActivity(webIntent);
            }
        }

    }
}
