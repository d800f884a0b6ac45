/*
 * Shows a gift-claim dialog that collects an email address and hands it to a web-gift presenter.
 * NewInstance packs the texts, image and cancel flag into the fragment's Arguments, and OnCreate
 * reads them back and creates the presenter with this dialog as its view. OnCreateDialog builds
 * the layout and wires the buttons. The presenter then drives the progress, success, error and
 * dismiss members. Outcomes are reported to analytics as short response strings. OnDismissEvent
 * and ActionCallback let the caller react to closing and to the negative button.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.App;
using AndroidX.AppCompat.App;
using System.Collections.Generic;
using Android.Content;
using Google.Android.Material.TextField;
using AndroidX.Fragment.App;
using Logic;
using Logic.Promo;
using EvdeRen.Droid.Classes._Activities;
using EvdeRen.Droid.Classes._Activities.MainScreen.WebGiftPresenter;
using EvdeRen.Data;
using EvdeRen.Logic;
using EvdeRen.Droid.Utils;

namespace EvdeRen.Droid
{
    public class GiftDialog : DialogFragment, IWebGiftView
    {
        /// <summary>
        /// Values go into a Bundle rather than fields so that Android can restore them when it
        /// recreates the fragment. An omitted negative label is stored as an empty string, which
        /// later hides that button.
        /// </summary>
        public static GiftDialog NewInstance(string content, string title, int drawableId, string positiveBtn, string negativeBtn = "", bool cancelable = true)
        {
            var dialog = new GiftDialog();

            var bundle = new Bundle();
            bundle.PutString("dialog_content", content);
            bundle.PutString("dialog_title", title);
            bundle.PutString("dialog_positive_btn", positiveBtn);
            bundle.PutString("dialog_negative_btn", negativeBtn);
            bundle.PutInt("dialog_drawable", drawableId);
            bundle.PutBoolean("dialog_cancelable", cancelable);

            dialog.Arguments = bundle;

            return dialog;
        }

        /// <summary>
        /// Starts as an empty delegate so it can be invoked without a null check when no handler
        /// was assigned.
        /// </summary>
        public Action OnDismissEvent = () => { };

        /// <summary>
        /// Only the negative button invokes this callback here, and it always passes an empty
        /// string as the text.
        /// </summary>
        public Action<ActionButtonEnum, string> ActionCallback = (ActionButtonEnum type, string text) => { };

        private string _titleText;

        private string _contentText;

        private string _positiveBtnText;

        private string _negativeBtnText;

        private int _drawableId;

        private bool _cancelable;

        /// <summary>
        /// Created in OnCreate with this dialog as its IWebGiftView, so the presenter's results
        /// come back through the Show/Dismiss members below.
        /// </summary>
        private IWebGiftPresenter webGiftPresenter;

        /// <summary>
        /// Holds the progress dialog from ShowWebGiftProgress so that DismissWebGiftProgress can
        /// close that same instance later.
        /// </summary>
        private ProgressDialog webGiftProgress;

        /// <summary>
        /// Reads the values stored by NewInstance. Arguments must therefore have been set, as
        /// NewInstance does, or these reads fail.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            this._titleText = this.Arguments.GetString("dialog_title");
            this._contentText = this.Arguments.GetString("dialog_content");
            this._positiveBtnText = this.Arguments.GetString("dialog_positive_btn");
            this._negativeBtnText = this.Arguments.GetString("dialog_negative_btn");
            this._drawableId = this.Arguments.GetInt("dialog_drawable");
            this._cancelable = this.Arguments.GetBoolean("dialog_cancelable");
            this.webGiftPresenter = new WebGiftPresenter(this);
        }

        /// <summary>
        /// Applies the cancel flag to both the outside-touch rule and the back-key rule.
        /// OnCreateDialog has already produced this.Dialog by the time this runs.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            this.Dialog.SetCanceledOnTouchOutside(this._cancelable);
            this.Cancelable = _cancelable;

            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        public override Android.App.Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            IWebGiftManager webGiftManager = IoCContainer.Container.Resolve<IWebGiftManager>();
            var activity = this.Context as AppCompatActivity;
            var view = this.Activity.LayoutInflater.Inflate(Resource.Layout.dialog_gift, null);
            var titleTextView = view.FindViewById<TextView>(Resource.Id.dialog_title);
            titleTextView.Text = this._titleText;
            // An empty or null title collapses the title view instead of leaving blank space.
            titleTextView.Visibility = string.IsNullOrEmpty(this._titleText) ? ViewStates.Gone : ViewStates.Visible;
            var contentTextView = view.FindViewById<TextView>(Resource.Id.dialog_content);
            contentTextView.Text = this._contentText;
            var typeFace = TypeFaces.GetTypeFace(this.Context, "Roboto-Regular.ttf");
            titleTextView.Typeface = contentTextView.Typeface = typeFace;

            var imageView = view.FindViewById<ImageView>(Resource.Id.dialog_image);
            imageView.SetImageResource(this._drawableId);
            // Only the top padding is replaced, with 15 dp converted to pixels; the other three
            // sides keep their layout values.
            imageView.SetPadding(imageView.PaddingLeft, MultipleScreens.DpToPx(15), imageView.PaddingRight, imageView.PaddingBottom);

            var editText = view.FindViewById<TextInputEditText>(Resource.Id.popup_add_email_et);
            var editTextError = view.FindViewById<TextInputLayout>(Resource.Id.popup_add_email_til);
            editText.Hint = Text.Current.YourEmail;

            var positiveButton = view.FindViewById<Button>(Resource.Id.dialog_positive_btn);
            var negativeButton = view.FindViewById<Button>(Resource.Id.dialog_negative_btn);
            var neutralButton = view.FindViewById<Button>(Resource.Id.dialog_neutral_btn);
            neutralButton.Visibility = ViewStates.Gone;
            // Each button is hidden when its label is empty, so a dialog built without a negative
            // label shows only the positive button.
            negativeButton.Visibility = string.IsNullOrEmpty(this._negativeBtnText) ? ViewStates.Gone : ViewStates.Visible;
            negativeButton.Text = this._negativeBtnText;
            negativeButton.Click += delegate
            {
                // The dialog is dismissed before the callback runs, so OnDismissEvent fires before
                // ActionCallback reports Negative.
                this.Dismiss();
                this.ActionCallback(ActionButtonEnum.Negative, string.Empty);
            };
            positiveButton.Text = this._positiveBtnText;
            positiveButton.Visibility = string.IsNullOrEmpty(this._positiveBtnText) ? ViewStates.Gone : ViewStates.Visible;
            positiveButton.Click += delegate (object sender, EventArgs e)
            {
                // A second tap within 500 ms is ignored, so a double tap cannot start two gift
                // requests.
                if (ClickHelper.PreventFastDoubleClick(sender, 500))
                {
                    return;
                }
                if (ResponseValidator.IsValidEmail(editText.Text.ToLower().Trim()))
                {
                    if (IoCContainer.Container.Resolve<IAndroidUtils>().IsNetworkAvailable(this.Context))
                    {
                        webGiftPresenter.ApplyGift(editText.Text.ToLower().Trim(), Text.Language);
                    }
                    else
                    {
                        // Without a network the request is never sent. The failure is still logged
                        // as "no_internet" so that analytics counts it with the other outcomes.
                        WebGiftResponse response = WebGiftResponse.NoInternet;
                        this.LogAnalyticEvent(response);
                        DialogHelper.ShowOkAlert(activity, Text.Current.NoInternetConnection, Text.Current.Error);
                    }
                }
                else
                {
                    editTextError.Error = Text.Current.EnterValidEmail;
                }
            };

            return new AndroidX.AppCompat.App.AlertDialog.Builder(this.Activity).SetView(view).Create();
        }

        /// <summary>
        /// Resolves the analytics service on each call and logs one WebGiftApplied event whose
        /// single "response" parameter comes from GetAnalyticEventParam.
        /// </summary>
        public void LogAnalyticEvent(WebGiftResponse response)
        {
            var analyticsService = IoCContainer.Container.Resolve<IAnalyticsService>();
            var parameters = new Dictionary<string, string> { { "response", GetAnalyticEventParam(response) } };

            analyticsService.LogEvent(AnalyticEventEnum.WebGiftApplied, parameters);
        }

        /// <summary>
        /// Maps each known response to a lowercase analytics label. Any value not listed falls
        /// through to a fixed fallback sentence rather than throwing.
        /// </summary>
        private string GetAnalyticEventParam(WebGiftResponse response)
        {
            switch (response)
            {
                case WebGiftResponse.Success:
                    {
                        return "success";
                    }
                case WebGiftResponse.AlreadyOwned:
                    {
                        return "already_owned";
                    }
                case WebGiftResponse.Error:
                    {
                        return "error";
                    }
                case WebGiftResponse.NoInternet:
                    {
                        return "no_internet";
                    }
                case WebGiftResponse.EmailAlreadyExists:
                    {
                        return "email_already_exists";
                    }
                default:
                    {
                        return "Something went wrong, check the code";
                    }
            }
        }

        /// <summary>
        /// Calls the base class first so the fragment finishes dismissing, then notifies the
        /// caller. This runs for button-driven dismissals and for cancels alike.
        /// </summary>
        public override void OnDismiss(IDialogInterface dialog)
        {
            base.OnDismiss(dialog);

            this.OnDismissEvent.Invoke();
        }

        /// <summary>
        /// Cancelable is passed as false, so the user cannot close the progress dialog while the
        /// request is running.
        /// </summary>
        public void ShowWebGiftProgress()
        {
            this.webGiftProgress = DialogHelper.ShowProgress(this.Context as AppCompatActivity, Text.Current.ProgressServerData, false);
        }

        /// <summary>
        /// Expects ShowWebGiftProgress to have run first; until then the field is null.
        /// </summary>
        public void DismissWebGiftProgress()
        {
            this.webGiftProgress.Dismiss();
        }

        /// <summary>
        /// After the success alert, the main screen's drawer items are rebuilt if that screen
        /// currently exists. Otherwise the refresh is skipped.
        /// </summary>
        public void ShowWebGiftAppliedSuccesful()
        {
            DialogHelper.ShowOkAlert(this.Context as AppCompatActivity, Text.Current.GiftInstructionsText, Text.Current.Congratulations);

            if (MainScreenActivity.Current != null)
            {
                MainScreenActivity.Current.ReinitDrawerItems();
            }

        }

        /// <summary>
        /// The error text comes from the presenter as is and is shown under the generic error
        /// title.
        /// </summary>
        public void ShowWebGiftError(string error)
        {
            DialogHelper.ShowOkAlert(this.Context as AppCompatActivity, error, Text.Current.Error);
        }

        /// <summary>
        /// Lets the presenter close this fragment through the view interface.
        /// </summary>
        public void DismissDialog()
        {
            this.Dismiss();
        }
    }
}
