/*
 * Shows a help or info dialog with an optional title, message text, an image and up to two
 * buttons. NewInstance stores all settings in the fragment's Arguments, and OnCreate copies them
 * into fields. OnCreateDialog then inflates one of two layouts depending on whether the image sits
 * on top. Each button closes the dialog and reports which button was pressed through
 * ActionCallback. OnDismissEvent fires on every dismissal.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content;
using AndroidX.Fragment.App;

namespace EvdeRen.Droid
{
    public class HelpDialog : DialogFragment
    {
        /// <summary>
        /// Defaults give a cancelable dialog with the image not on top and no negative button. An
        /// empty negative label hides that button later.
        /// </summary>
        public static HelpDialog NewInstance(string content, string title, int drawableId, string positiveBtn, string negativeBtn = "", bool drawableOnTop = false, bool cancelable = true)
        {
            var dialog = new HelpDialog();
            
            var bundle = new Bundle();
            bundle.PutString("dialog_content", content);
            bundle.PutString("dialog_title", title);
            bundle.PutString("dialog_positive_btn", positiveBtn);
            bundle.PutString("dialog_negative_btn", negativeBtn);
            bundle.PutBoolean("dialog_drawable_on_top", drawableOnTop);
            bundle.PutInt("dialog_drawable", drawableId);
            bundle.PutBoolean("dialog_cancelable", cancelable);

            dialog.Arguments = bundle;

            return dialog;
        }

        /// <summary>
        /// Both delegates default to empty lambdas so they can be called without null checks.
        /// </summary>
        public Action OnDismissEvent = () => { };

        public Action<ActionButtonEnum> ActionCallback = (ActionButtonEnum type) => { };

        private string _titleText;

        private string _contentText;

        private string _positiveBtnText;

        private string _negativeBtnText;

        private int _drawableId;

        private bool _drawableOnTop;

        private bool _cancelable;

        /// <summary>
        /// Restores the values put in by NewInstance. These reads rely on Arguments having been set
        /// by that factory.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            this._titleText = this.Arguments.GetString("dialog_title");
            this._contentText = this.Arguments.GetString("dialog_content");
            this._positiveBtnText = this.Arguments.GetString("dialog_positive_btn");
            this._negativeBtnText = this.Arguments.GetString("dialog_negative_btn");
            this._drawableId = this.Arguments.GetInt("dialog_drawable");
            this._drawableOnTop = this.Arguments.GetBoolean("dialog_drawable_on_top");
            this._cancelable = this.Arguments.GetBoolean("dialog_cancelable");
        }

        /// <summary>
        /// The single cancel flag controls both outside taps and the back key.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            this.Dialog.SetCanceledOnTouchOutside(this._cancelable);
            this.Cancelable = _cancelable;

            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        public override Android.App.Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            // The on-top flag chooses between two layouts. Both layouts must contain every view id
            // looked up below, or the FindViewById calls return null.
            var view = this.Activity.LayoutInflater.Inflate(this._drawableOnTop? Resource.Layout.dialog_help_drawable_on_top : Resource.Layout.dialog_help, null);
            var titleTextView = view.FindViewById<TextView>(Resource.Id.dialog_title);
            titleTextView.Text = this._titleText;
            titleTextView.Visibility = string.IsNullOrEmpty(this._titleText) ? ViewStates.Gone : ViewStates.Visible;
            var contentTextView = view.FindViewById<TextView>(Resource.Id.dialog_content);
            contentTextView.Text = this._contentText;
            var typeFace = TypeFaces.GetTypeFace(this.Context, "Roboto-Regular.ttf");
            titleTextView.Typeface = contentTextView.Typeface = typeFace;

            var imageView = view.FindViewById<ImageView>(Resource.Id.dialog_image);
            imageView.SetImageResource(this._drawableId);
            // Only the on-top layout gets a fixed 15 dp top padding. The other layout keeps its
            // own top padding.
            imageView.SetPadding(imageView.PaddingLeft, this._drawableOnTop? MultipleScreens.DpToPx(15) : imageView.PaddingTop, imageView.PaddingRight, imageView.PaddingBottom);

            var positiveButton = view.FindViewById<Button>(Resource.Id.dialog_positive_btn);
            var negativeButton = view.FindViewById<Button>(Resource.Id.dialog_negative_btn);
            var neutralButton = view.FindViewById<Button>(Resource.Id.dialog_neutral_btn);
            neutralButton.Visibility = ViewStates.Gone;
            negativeButton.Visibility = string.IsNullOrEmpty(this._negativeBtnText) ? ViewStates.Gone : ViewStates.Visible;
            negativeButton.Text = this._negativeBtnText;
            // The dialog is dismissed before the callback, so OnDismissEvent runs before the
            // caller hears Negative or Positive.
            negativeButton.Click += delegate { this.Dismiss(); this.ActionCallback(ActionButtonEnum.Negative); };
            positiveButton.Text = this._positiveBtnText;
            positiveButton.Visibility = string.IsNullOrEmpty(this._positiveBtnText) ? ViewStates.Gone : ViewStates.Visible;
            positiveButton.Click += delegate { this.Dismiss(); this.ActionCallback(ActionButtonEnum.Positive); };

            return new Android.App.AlertDialog.Builder(this.Activity).SetView(view).Create();
        }

        /// <summary>
        /// Base dismissal runs first, then the caller's OnDismissEvent. This covers button presses
        /// and user cancels alike.
        /// </summary>
        public override void OnDismiss(IDialogInterface dialog)
        {
             base.OnDismiss(dialog);

             this.OnDismissEvent.Invoke();
        }

    }
}
