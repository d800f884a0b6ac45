/*
 * Opens dialogs on an activity. Alert, image and option-list dialog fragments are committed
 * through the support fragment manager, and platform ProgressDialogs are created and dismissed
 * directly. The fragment paths show nothing when the activity is null, finishing or destroyed, and
 * they commit allowing state loss, so a call made after the activity saved its state does not
 * throw. It also supplies the paired label and value arrays for recurring choices.
 */
namespace EvdeRen.Droid
{
    using System;
    using System.Collections.Generic;

    using Android.Content;
    using Android.OS;

    using AndroidX.Fragment.App;

    using EvdeRen.Data;
    using EvdeRen.Data.Common;

    using Type = System.Type;

    public static class DialogHelper
    {
        /// <summary>
        /// The OK label comes from Text.Current.AlertOK, and the title defaults to empty.
        /// </summary>
        public static void ShowOkAlert(FragmentActivity context, string content, string title = "")
        {
            ShowAlert(context, content, title, Text.Current.AlertOK);
        }

        public static void ShowAlert(FragmentActivity context, string content, string title = "", string positiveBtn = "", string negativeBtn = "", string neutralBtn = "", Action<ActionButtonEnum> callback = null, string tag = "", bool vertical = false, bool cancelOnTouchOutside = true)
        {
            if (context == null || context.IsFinishing || ContextIsDestroyed(context))
            {
                return;
            }

            var dialog = AlertMaterialDialog.NewInstance(content, title, positiveBtn, negativeBtn, neutralBtn, vertical, cancelOnTouchOutside);
            dialog.Callback += callback;

            var transaction = (context).SupportFragmentManager.BeginTransaction();
            // Added without a tag, so this dialog cannot be looked up by tag later.
            transaction.Add(dialog, null);
            transaction.CommitAllowingStateLoss();
        }

        public static bool ContextIsDestroyed(FragmentActivity context)
        {
            // Activity.IsDestroyed exists only from API level 17; the && stops before reading it
            // on older versions, where the activity counts as not destroyed.
            return (int)Build.VERSION.SdkInt >= 17 && context.IsDestroyed;
        }

        public static void ShowOkAlertWithImage(FragmentActivity context, string content, int drawableId, string title = "", string positiveBtn = "", string negativeBtn = "", Action dismissCalback = null, Action<ActionButtonEnum> callback = null, bool drawableOnTop = false, bool cancelable = true)
        {
            if (context == null || context.IsFinishing || ContextIsDestroyed(context))
            {
                return;
            }

            var dialog = HelpDialog.NewInstance(content, title, drawableId, positiveBtn, negativeBtn, drawableOnTop, cancelable);
            dialog.OnDismissEvent += dismissCalback;
            dialog.ActionCallback += callback;

            var transaction = (context).SupportFragmentManager.BeginTransaction();
            transaction.Add(dialog, null);
            transaction.CommitAllowingStateLoss();
        }

        /// <summary>
        /// A single-choice list with empty labels for all three buttons.
        /// </summary>
        public static void ShowOptionDialogWithoutButtons(FragmentActivity context, string title, string[] items, int checkedPosition, Action<string, int> callback = null, string tag = "")
        {
            ShowDialog(context, title, items, checkedPosition, DialogTypeEnum.SingleChoice, string.Empty, string.Empty, string.Empty, callback, tag);
        }

        public static void ShowOptionDialog(FragmentActivity context, string title, string[] items, int checkedPosition, DialogTypeEnum dialogType = DialogTypeEnum.SingleChoice, string positiveBtn = "", string negativeBtn = "", Action<string, int> callback = null, string tag = "")
        {
            ShowDialog(context, title, items, checkedPosition, dialogType, positiveBtn, negativeBtn, string.Empty, callback, tag);
        }

        public static void ShowDialog(FragmentActivity context, string title, string[] items, int checkedPosition, DialogTypeEnum dialogType = DialogTypeEnum.SingleChoice, string positiveBtn = "", string negativeBtn = "", string neutralBtn = "", Action<string, int> callback = null, string tag = "")
        {
            if (context == null || context.IsFinishing || ContextIsDestroyed(context))
            {
                return;
            }

            var dialog = OptionListDialog.NewInstance(title, items, checkedPosition, dialogType, positiveBtn, negativeBtn, neutralBtn);
            dialog.Callback += callback;
            var transaction = (context).SupportFragmentManager.BeginTransaction();
            // The tag names the fragment in this transaction, so it can be found through the
            // fragment manager.
            transaction.Add(dialog, tag);
            transaction.CommitAllowingStateLoss();
        }

        /// <summary>
        /// Always returns a new ProgressDialog, but shows it only when c is an Activity that is
        /// neither finishing nor destroyed. For any other context the dialog comes back unshown and
        /// can still be passed to DismissProgress. A null or empty message falls back to
        /// Text.Current.Loading.
        /// </summary>
        public static Android.App.ProgressDialog ShowProgress(Context c, string message, bool cancellable = false)
        {
            var activity = c as Android.App.Activity;
            var progressDialog = new Android.App.ProgressDialog(c);
            if (activity != null && !activity.IsFinishing && !((int)Build.VERSION.SdkInt >= 17 && activity.IsDestroyed))
            {
                if (!string.IsNullOrEmpty(message))
	            {
		     progressDialog.SetMessage(message);
                }
                else
	        {
		     progressDialog.SetMessage(Text.Current.Loading);
		}
                progressDialog.SetProgressStyle(Android.App.ProgressDialogStyle.Spinner);
                progressDialog.SetCancelable(cancellable);
                progressDialog.Show();
            }

            return progressDialog;
        }

        /// <summary>
        /// Ignores null. Any exception from Dismiss or Dispose is reported to the resolved ILogger
        /// and swallowed, so callers can use this even when the dialog may already be gone.
        /// </summary>
        public static void DismissProgress(Android.App.ProgressDialog dialog)
        {
            if (dialog == null)
            {
                return;
            }

            try
            {
                dialog.Dismiss();
                dialog.Dispose();
                dialog = null;
            }
            catch (Exception ex)
            {
                EvdeRen.Logic.IoCContainer.Container.Resolve<ILogger>().Report(ex, $"AlertHelper::{nameof(DismissProgress)}, {nameof(dialog)}=  {dialog}");
            }
        }

        /// <summary>
        /// Returns the key's place in the dictionary's enumeration order, or 0 when the key is
        /// absent, which is the same as the first entry's index. E.g. with keys a, b, c: "c" gives
        /// 2 and "x" gives 0.
        /// </summary>
        public static int GetCheckedIndex(IReadOnlyDictionary<string, string> dic, string key)
        {
            var position = 0;
            var checkedIndex = 0;
            foreach (var item in dic)
            {
                if (item.Key == key)
                {
                    checkedIndex = position;
                }

                position++;
            }

            return checkedIndex;
        }

        /// <summary>
        /// Paired with GetRecurringTypes by index, so names[i] labels types[i] and both arrays must
        /// keep the same order and length. Each call builds a new array.
        /// </summary>
        public static string[] GetRecurringNames()
        {
            string[] names = { Text.Current.Never, Text.Current.Daily, Text.Current.Weekly, Text.Current.BiWeekly, Text.Current.OnceInFourWeeks, Text.Current.Monthly, Text.Current.Quarterly, Text.Current.Annualy };
            return names;
        }

        public static EvdeRen.Data.RecurringType[] GetRecurringTypes()
        {
            EvdeRen.Data.RecurringType[] types = {
                RecurringType.Never,
                RecurringType.Daily,
                RecurringType.Weekly,
                RecurringType.BiWeekly,
                RecurringType.OnceInFourWeeks,
                RecurringType.Monthly,
                RecurringType.Quarterly,
                RecurringType.Annualy
            };
            return types;
        }

        /// <summary>
        /// Shows a horizontal bar from 0 to 100 that cannot be cancelled. Unlike ShowProgress it is
        /// shown without checking the activity state, and the caller updates and dismisses it.
        /// </summary>
        public static Android.App.ProgressDialog ShowProgressDeterminated(Context c, string message)
        {
            var progressDialog = new Android.App.ProgressDialog(c);
            progressDialog.SetMessage(!string.IsNullOrEmpty(message) ? message : Text.Current.Loading);
            progressDialog.Indeterminate = false;
            progressDialog.Max = 100;
            progressDialog.SetProgressStyle(Android.App.ProgressDialogStyle.Horizontal);
            progressDialog.SetCancelable(false);
            progressDialog.Show();
            return progressDialog;
        }
    }
}
