/*
 * Shows an alert dialog whose message and full-width buttons are stacked in one vertical
 * LinearLayout, which is set as the dialog's custom title. Each button runs its own optional
 * action and then dismisses the dialog.
 */
namespace EvdeRen.Droid
{
    using System.Collections.Generic;

    using Android;
    using Android.App;
    using Android.Content;
    using Android.Views;
    using Android.Widget;

    internal static class AlertHelper
    {
        public static void ShowAlertWithVerticalButtons(Context c, string message, List<AlertButtonInfo> buttons, bool cancelable = true)
        {
            var layout = new LinearLayout(c);
            layout.Orientation = Orientation.Vertical;
            var builder = new AlertDialog.Builder(c);
            builder.SetCustomTitle(layout);

            // The dialog is created before any button exists so that each click handler below can
            // capture it and dismiss it.
            var dialog = builder.Create();

            var textView = new TextView(c, null, 16973889);
            textView.Text = message;
            textView.SetPadding(10, 10, 10, 10);
            textView.Gravity = GravityFlags.Center;
            layout.AddView(textView);

            foreach (var buttonInfo in buttons)
            {
                var buttonInfoLocal = buttonInfo;
                var button = new Button(c);
                var btnLayoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                btnLayoutParams.SetMargins(0, 10, 0, 0);
                button.LayoutParameters = btnLayoutParams;
                button.Text = buttonInfo.Label;
                // A null OnClick just closes the dialog; otherwise the action runs first and the
                // dismiss follows.
                button.Click += (sender, e) =>
                {
                    if (buttonInfoLocal.OnClick != null)
                    {
                        buttonInfoLocal.OnClick();
                    }

                    dialog.Dismiss();
                };
                layout.AddView(button);
            }

            dialog.SetCancelable(cancelable);
            dialog.Show();
        }
    }

    /// <summary>
    /// One button entry: the label shown on it and an optional action to run when it is tapped.
    /// </summary>
    public class AlertButtonInfo
    {
        public string Label;

        public System.Action OnClick;
    }
}
