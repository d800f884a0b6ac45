/*
 * Asks the user to enter or edit a line or block of text. It shows a title, an EditText prefilled
 * with the existing text, a cancel button and a save button. Options travel through Arguments as
 * in the other dialog fragments. SetContent updates both the bundle and the field, so a recreated
 * instance shows the new text. Save dismisses and then raises TextSaved with the edited text. The
 * cancel button and a framework cancel both raise TextDismissed.
 */
using System;
using Android.App;
using Android.Content;
using AndroidX.Fragment.App;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Graphics;
using Android.Util;
using Android.Text;
using Android.Content.Res;
using EvdeRen.Data.Repositories;
using EvdeRen.Data.Helpers;

namespace EvdeRen.Droid
{
    public class EditTextDialog : AndroidX.Fragment.App.DialogFragment
    {
        string _titleText;
        string _hintText;
        string _positiveBtnText;
        string _contentText;
        bool _multiline;
        InputTypes _inputType;

        /// <summary>
        /// Both events start with empty handlers, so raising them needs no null check.
        /// </summary>
        public event Action<string> TextSaved = (string b) => { };
        public event Action TextDismissed = ()=>{};

        /// <summary>
        /// multiline defaults to true, and inputType is stored as its int value.
        /// </summary>
        public static EditTextDialog NewInstance(string title, string positiveBtnText, bool multiline = true, string hint = "",  string text = "", InputTypes inputType = InputTypes.ClassText)
            {
            var f = new EditTextDialog ();
            Bundle args = new Bundle ();
            args.PutString ("dialog_title", title);
            args.PutString ("dialog_hint", hint);
            args.PutString ("dialog_positive_btn", positiveBtnText);
            args.PutString ("dialog_content", text);
            args.PutBoolean ("edit_dialog_multiline_tag", multiline);
            args.PutInt("edit_dialog_input_type", (int)inputType);
            f.Arguments = args;
            return f;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _titleText = Arguments.GetString ("dialog_title");
            _hintText = Arguments.GetString ("dialog_hint");
            _positiveBtnText = Arguments.GetString ("dialog_positive_btn");
            _contentText = Arguments.GetString ("dialog_content");
            _multiline = Arguments.GetBoolean ("edit_dialog_multiline_tag");
            _inputType = (InputTypes)Arguments.GetInt("edit_dialog_input_type");
        }

		/// <summary>
		/// Needs Arguments already set, as NewInstance does. It affects the shown text only if
		/// called before OnCreateDialog, which copies _contentText into the EditText.
		/// </summary>
		public void SetContent(string content)
		{
			Arguments.PutString ("dialog_content", content);
			_contentText = content;
		}

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
            {
            Dialog.SetCanceledOnTouchOutside(true);
            // Asks for the soft keyboard to be shown when the window appears.
            Dialog.Window.SetSoftInputMode(SoftInput.StateAlwaysVisible);
            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        // The system calls this only when creating the layout in a dialog.
        public override Android.App.Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            View v;
            // The two layouts must both provide dialogTitle, EditTextDialogContent, btnNegative
            // and btnPositive.
            if (_multiline)
            {
				v = Activity.LayoutInflater.Inflate (Resource.Layout.edit_wallet_popup, null);
			}
            else
            {
				v = Activity.LayoutInflater.Inflate (Resource.Layout.edit_text_dialog, null);
            }

            v.FindViewById<TextView>(Resource.Id.dialogTitle).Text = _titleText;
            var editText = v.FindViewById<EditText>(Resource.Id.EditTextDialogContent);
            editText.Hint = _hintText;

            editText.Text = String.IsNullOrEmpty(_contentText) ? string.Empty : _contentText;
            // Puts the caret after the existing text; for "Cash" the selection is 4, and for empty
            // text it is 0.
            editText.SetSelection(String.IsNullOrEmpty(_contentText) ? 0 : _contentText.Length);

            if (_multiline)
                {
                // Adds the multiline flag to whatever input class was configured.
                editText.SetRawInputType(InputTypes.TextFlagMultiLine | _inputType);
                }
            else
                {
                editText.SetRawInputType(_inputType);
                }

            var btnNegative = v.FindViewById<Button> (Resource.Id.btnNegative);
            var btnPositive = v.FindViewById<Button> (Resource.Id.btnPositive);
                // The cancel label comes from Data.Text.Current, not from Arguments.
                btnNegative.Text = Data.Text.Current.CancelButton;
            btnPositive.Text = _positiveBtnText;
            btnNegative.Click += (sender, e) => {
                Dismiss ();
				TextDismissed();
            };
            btnPositive.Click += (sender, e) => {
                Dismiss ();
				// editText is captured by the closure, so the text is read at click time.
				TextSaved (editText.Text);
            };

            return new AlertDialog.Builder(Activity).SetView(v).Create();
		}

		/// <summary>
		/// Reached by the back key or an outside touch. The cancel button calls Dismiss rather than
		/// cancel, so TextDismissed is raised only once per close.
		/// </summary>
		public override void OnCancel(IDialogInterface dialog)
		{
			base.OnCancel(dialog);
			TextDismissed();
		}

    }
}
