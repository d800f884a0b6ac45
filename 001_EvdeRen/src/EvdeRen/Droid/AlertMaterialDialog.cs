/*
 * Shows a modal message with an optional title, a body and up to three action buttons, and reports
 * how it was closed through the Callback event. NewInstance packs every option into the fragment's
 * Arguments bundle, OnCreate reads them back into fields, and OnCreateDialog builds the view from
 * those fields, so the options survive the framework recreating the fragment. The title and any
 * button whose label is null or empty are hidden. Each button dismisses the dialog and then raises
 * Callback with its own value; a cancel raises Callback with TouchOutside instead.
 */
using System;
using Android.App;
using Android.Content;
using AndroidX.Fragment.App;
using Android.Views;
using Android.Widget;
using Android.OS;

namespace EvdeRen.Droid
{
    public class AlertMaterialDialog : AndroidX.Fragment.App.DialogFragment
    {
        /// <summary>
        /// Starts with an empty handler, so raising it needs no null check. Subscribers belong to
        /// this instance only and are not kept in Arguments, so a fragment the framework recreates
        /// starts with the empty handler again.
        /// </summary>
        public event Action<ActionButtonEnum> Callback = (ActionButtonEnum b) => { };

        string _titleText;
        string _contentText;
        string _positiveBtnText;
        string _negativeBtnText;
        string _neutralBtnText;
        bool _vertical;
        bool _cancelOnTouchOutside;

         /// <summary>
         /// The "" defaults hide the title and the unused buttons: NewInstance("Saved?",
         /// positiveBtn: "ok") shows only the body and a single button labelled "OK".
         /// </summary>
         public static AlertMaterialDialog NewInstance(string content, string title = "", string positiveBtn = "", string negativeBtn = "", string neutralBtn = "", bool vertical = false, bool cancelOnTouchOutside = true)
        {
            var f = new AlertMaterialDialog();
            Bundle args = new Bundle();
            args.PutString("dialog_content", content);
            args.PutString("dialog_title", title);
            args.PutString("dialog_positive_btn", positiveBtn);
            args.PutString("dialog_negative_btn", negativeBtn);
            args.PutString("dialog_neutral_btn", neutralBtn);
            args.PutBoolean("dialog_action_buttons_orientation_key", vertical);
            args.PutBoolean("dialog_on_touch_outside", cancelOnTouchOutside);
            f.Arguments = args;
            return f;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Uses the same keys NewInstance wrote. A mismatched key would make GetString return
            // null and GetBoolean return false.
            _titleText = Arguments.GetString("dialog_title");
            _contentText = Arguments.GetString("dialog_content");
            _positiveBtnText = Arguments.GetString("dialog_positive_btn");
            _negativeBtnText = Arguments.GetString("dialog_negative_btn");
            _neutralBtnText = Arguments.GetString("dialog_neutral_btn");
            _vertical = Arguments.GetBoolean("dialog_action_buttons_orientation_key");
            _cancelOnTouchOutside = Arguments.GetBoolean("dialog_on_touch_outside");
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // OnCreateDialog has already built Dialog by this point, so the stored touch-outside
            // flag can be applied to it here.
            Dialog.SetCanceledOnTouchOutside(_cancelOnTouchOutside);
            return base.OnCreateView(inflater, container, savedInstanceState); 
        }
        // The system calls this only when creating the layout in a dialog.
        public override Android.App.Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            View v;
            // _vertical picks between two layouts. Both must contain the title, content and three
            // button ids looked up below.
            if (_vertical)
            {
                v = Activity.LayoutInflater.Inflate(Resource.Layout.dialog_action_buttons_vertical, null);
            }
            else
            {
                v = Activity.LayoutInflater.Inflate(Resource.Layout.dialog_action_buttons_horizontal, null);
            }

				var txtTitle = v.FindViewById<TextView> (Resource.Id.dialogTitle);
				txtTitle.Text = _titleText;
				// Gone rather than Invisible, so an empty title takes no space.
				txtTitle.Visibility = String.IsNullOrEmpty (this._titleText) ? ViewStates.Gone : ViewStates.Visible;

				var txtContent = v.FindViewById<TextView> (Resource.Id.dialogContent);
				txtContent.Text = this._contentText;

                txtTitle.Typeface = txtContent.Typeface = TypeFaces.GetTypeFace(Context, "Roboto-Regular.ttf");

            var btnNeutral = v.FindViewById<Button>(Resource.Id.btnNeutral);
            var btnNegative = v.FindViewById<Button>(Resource.Id.btnNegative);
            var btnPositive = v.FindViewById<Button>(Resource.Id.btnPositive);

            // Only the shown label is upper-cased; the visibility checks below test the original
            // field.
            btnNeutral.Text = _neutralBtnText.ToUpper();
            btnNegative.Text = _negativeBtnText.ToUpper();
            btnPositive.Text = _positiveBtnText.ToUpper();

            btnNeutral.Visibility = string.IsNullOrEmpty(_neutralBtnText) ? ViewStates.Gone : ViewStates.Visible;
            btnNegative.Visibility = string.IsNullOrEmpty(_negativeBtnText) ? ViewStates.Gone : ViewStates.Visible;
            btnPositive.Visibility = string.IsNullOrEmpty(_positiveBtnText) ? ViewStates.Gone : ViewStates.Visible;

            // Dismiss runs before Callback, so the dialog is already closing when the subscriber
            // reacts.
            btnNeutral.Click += (sender, e) => {
				Dismiss();
                Callback (ActionButtonEnum.Neutral);
            };
            btnNegative.Click += (sender, e) => {
				Dismiss();
                Callback (ActionButtonEnum.Negative);
			};
            btnPositive.Click += (sender, e) => {
				Dismiss();
                Callback(ActionButtonEnum.Positive);
			};

            // The inflated view supplies the title and buttons itself; the builder's own title and
            // buttons are not used.
            return new AlertDialog.Builder(Activity).SetView(v).Create();
		}

		/// <summary>
		/// Runs on a cancel, such as the back key or a touch outside when that is allowed. Both
		/// cases report TouchOutside. A button press calls Dismiss rather than cancel, so it does
		/// not reach this method.
		/// </summary>
		public override void OnCancel(IDialogInterface dialog)
		{
			base.OnCancel(dialog);

			dialog.Dismiss ();
			Callback (ActionButtonEnum.TouchOutside);
		}
	}

}
