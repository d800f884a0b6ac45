/*
 * Android screen that either sets a new passcode (enter it, then confirm it) or, when started with
 * the "passcode_on" extra set to true, asks once for the stored passcode and clears it. The
 * PasscodeActivity base class gathers the Digits and calls ApplyPasscode, where _isConfirm decides
 * whether the digits are the first entry or the confirming one. ConfirmPasscode then compares the
 * values. On a match it writes PasscodeValue to the settings service, returns Result.Ok and
 * finishes. On a mismatch it blanks both strings and redraws the header in an error state.
 */
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using EvdeRen.Data;
using EvdeRen.Logic;
using Result = Android.App.Result;

namespace EvdeRen.Droid {
    [Android.App.Activity(
        Name = "com.torrovan.evderen.material.SetupPasscodeActivity",
        Theme = "@style/ThemeLight",
        LaunchMode = LaunchMode.SingleInstance,
        ParentActivity = typeof(MainScreenActivity),
        ScreenOrientation = ScreenOrientation.Portrait
    )]
    [Android.App.MetaData("android.support.PARENT_ACTIVITY", Value = "com.torrovan.evderen.material.MainScreenActivity")]
    public class SetupPasscodeActivity : PasscodeActivity {

        /// <summary>
        /// Turn-off mode, read once in OnCreate; it also picks the header text and which comparison
        /// ConfirmPasscode makes.
        /// </summary>
        private bool _turnoff;
        /// <summary>
        /// In turn-off mode this is set true from the start, so the single entry goes straight to
        /// ConfirmPasscode.
        /// </summary>
        private bool _isConfirm;

        private string _passcodeConfirm;
        private string _passcode;
    
        protected override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);
            // A missing extra reads as false, so the screen defaults to setting a new passcode.
            _turnoff = Intent.GetBooleanExtra("passcode_on", false);
            if (_turnoff) GotoCheckPasscode(false);
            else GotoPasscode(false);
        }

        protected override void SetCancelBtnVisibility() {
            _cancelBtn.Visibility = Android.Views.ViewStates.Visible;
        }

        protected override void ApplyPasscode() {
            if (_isConfirm) {
                _passcodeConfirm = string.Join("", Digits);
                // The decor view runs the step on the UI thread 100 ms later rather than at once.
                Window.DecorView.PostDelayed(new System.Action(ConfirmPasscode), 100);
            } else {
                _passcode = string.Join("", Digits);
                Window.DecorView.PostDelayed(new System.Action(GotoConfirm), 100);
            }
        }

        #region Navigation: takes place only inside this activity 
        private delegate void DoAction(bool error);

        private void GotoCheckPasscode(bool error = false) {
            _isConfirm = true;
            if (error) {
                TextHeader.Text = Text.Current.WrongPasscode;
                TextHeader.SetTextColor(Color.Red);
            } else {
                // Normal color for the header; only the wrong-passcode case turns it red.
                TextHeader.Text = _turnoff ? Text.Current.ConfirmPasscodeCancel : Text.Current.ConfirmPasscode;
                TextHeader.SetTextColor(Color.Rgb(64, 64, 64));
            }
            RefreshViews();
        }

        private void GotoPasscode(bool error = false) {
            _isConfirm = false;
            TextHeader.Text = error ? Text.Current.PasscodeConfirmationDiffers : Text.Current.SetPasscode;
            // The mismatch message uses the expenditure color and the normal prompt uses
            // incomeGreen.
            var newColor = error ? Resources.GetColor(Resource.Color.expenditure) : Resources.GetColor(Resource.Color.incomeGreen);
            TextHeader.SetTextColor(newColor);
            RefreshViews();
        }

        private void GotoConfirm() {
            _isConfirm = true;
            TextHeader.Text = Text.Current.ConfirmPasscode;
            TextHeader.SetTextColor(Color.Rgb(64, 64, 64));
            RefreshViews();
        }

        protected override void SetTextHeader() {
            TextHeader.Text =
                _turnoff ? Text.Current.ConfirmPasscodeCancel :
                _isConfirm ? Text.Current.ConfirmPasscode : Text.Current.SetPasscode;
            TextHeader.SetTextColor(Color.Rgb(64, 64, 64));
        }
        #endregion

        protected override void ConfirmPasscode() {
            if (_turnoff) {
                // The single entry must equal the stored value. PasscodeValue is then set to an
                // empty string, which turns the passcode off.
                if (_passcodeConfirm == IoCContainer.Container.Resolve<ISettingsService>().PasscodeValue) {
                    IoCContainer.Container.Resolve<ISettingsService>().PasscodeValue = "";
                    SetResult(Result.Ok);
                    Finish();
                } else {
                    _passcode = "";
                    _passcodeConfirm = "";
                    DoAfterDelay(() => GotoCheckPasscode(true));
                }
            } else {
                // On a mismatch both strings are blanked and the flow goes back to the first
                // entry, so the user types both again.
                if (_passcode == _passcodeConfirm) {
                    IoCContainer.Container.Resolve<ISettingsService>().PasscodeValue = _passcode;
                    SetResult(Result.Ok);
                    Finish();
                } else {
                    _passcode = "";
                    _passcodeConfirm = "";
                    DoAfterDelay(() => GotoPasscode(true));
                }
            }
        }

        private void DoAfterDelay(System.Action action) {
            // The callback fires after 50 ms on a timer thread, so RunOnUiThread passes the action
            // back before it touches the views.
            new System.Threading.Timer((object state) => { RunOnUiThread(action); }, null, 50, int.MaxValue);
        }

    }
}
