/*
 * Asks for a four-digit passcode on a keypad of ten digit buttons, with four dot and frame views
 * that show progress. Each tap fills the next digit and moves the selected frame. After the fourth
 * digit, the joined digits are checked by IApplicationController. Success returns Ok and finishes.
 * Failure shows an error and resets the entry. Pausing the screen without an accepted passcode
 * calls AbortPasscode. The virtual members let subclasses change the cancel button, the header and
 * how the code is applied or confirmed.
 */
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using EvdeRen.Data;
using Text = EvdeRen.Data.Text;
using AndroidX.AppCompat.App;
using Android.App;
using Android.Content.PM;
using EvdeRen.Logic;

namespace EvdeRen.Droid
{
    [Activity(Name = "com.torrovan.evderen.material.PasscodeActivity", Theme = "@style/ThemeLight", LaunchMode = Android.Content.PM.LaunchMode.SingleTop, ParentActivity = typeof(MainScreenActivity), ScreenOrientation = ScreenOrientation.Portrait)]
    [MetaData("android.support.PARENT_ACTIVITY", Value = "com.torrovan.evderen.material.MainScreenActivity")]
    public class PasscodeActivity : CustomActivity
    {
        private Button[] _digitButtons;
        private ImageView[] _passcodeDots;
        private FrameLayout[] _passcodeFrames;

        protected TextView TextHeader;
        /// <summary>
        /// Holds one digit per slot; the -1 values are overwritten before the code is joined.
        /// </summary>
        protected int[] Digits;

        /// <summary>
        /// The index of the next slot to fill, from 0 to 4; 4 means all digits have been entered.
        /// </summary>
        private int _currPosition;
        private string _passcode;
        protected Button _cancelBtn;
        /// <summary>
        /// This flag is set only on a successful check, so OnPause can tell an accepted exit from
        /// any other kind.
        /// </summary>
        private bool passcodeAccepted = false;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            InitUI();
            Digits = new int[] { -1, -1, -1, -1 };
            _currPosition = 0;
        }

        protected override void OnResume()
        {
            base.OnResume();
            RefreshViews();
        }

        protected override void OnPause()
        {
            base.OnPause();

            // Every exit without the right code counts as an abort, including Cancel, the Home
            // button and the screen being covered.
            if (!passcodeAccepted)
            {
                IoCContainer.Container.Resolve<IApplicationController>().AbortPasscode();
            }
        }

        private void InitUI()
        {
            SetContentView(Resource.Layout.passcode);

            TextHeader = (TextView)FindViewById(Resource.Id.passcode_header);
            TextHeader.Text = Text.Current.EnterPasscode;

            // CANCEL BUTTON
            _cancelBtn = FindViewById<Button>(Resource.Id.passcode_cancel);
            _cancelBtn.Text = Text.Current.CancelButton;
            _cancelBtn.Click += (sender, e) =>
            {
                SetResult(Result.Canceled);
                Finish();
            };
            // The cancel button is invisible by default; subclasses can override this to show it.
            SetCancelBtnVisibility();
            // BACK BTN
            var backBtn = (View) FindViewById<ImageButton>(Resource.Id.passcode_backspace);
            backBtn.Click += OnBackspaceClick;
            backBtn.LongClick += OnLongBackspaceClick;
            // DIGIT BUTTONS
            _digitButtons = new[]
            {
                (Button)FindViewById(Resource.Id.passcode_0),
                (Button)FindViewById(Resource.Id.passcode_1),
                (Button)FindViewById(Resource.Id.passcode_2),
                (Button)FindViewById(Resource.Id.passcode_3),
                (Button)FindViewById(Resource.Id.passcode_4),
                (Button)FindViewById(Resource.Id.passcode_5),
                (Button)FindViewById(Resource.Id.passcode_6),
                (Button)FindViewById(Resource.Id.passcode_7),
                (Button)FindViewById(Resource.Id.passcode_8),
                (Button)FindViewById(Resource.Id.passcode_9)
            };

            // The layout ids are listed in order from 0 to 9, so a button's index in _digitButtons
            // is its digit.
            for (int i = 0; i < _digitButtons.Length; i++)
            {
                _digitButtons[i].Click += OnDigitClick;
            }


            // PASSCODE FRAMES AND DOTS
            _passcodeDots = new[]
            {
                (ImageView)FindViewById(Resource.Id.passcode_dot1),
                (ImageView)FindViewById(Resource.Id.passcode_dot2),
                (ImageView)FindViewById(Resource.Id.passcode_dot3),
                (ImageView)FindViewById(Resource.Id.passcode_dot4)
            };

            _passcodeFrames = new[]
            {
                (FrameLayout)FindViewById(Resource.Id.passcode_framedot1),
                (FrameLayout)FindViewById(Resource.Id.passcode_framedot2),
                (FrameLayout)FindViewById(Resource.Id.passcode_framedot3),
                (FrameLayout)FindViewById(Resource.Id.passcode_framedot4)
            };
        }

        protected virtual void SetCancelBtnVisibility()
        {
            _cancelBtn.Visibility = ViewStates.Invisible;
        }

        private void OnDigitClick(object sender, System.EventArgs ev)
        {
            // Taps are ignored once all four slots are filled.
            if (_currPosition < 4)
            {
                // The digit is the tapped button's position in _digitButtons; for example, the
                // passcode_7 button gives 7.
                Digits[_currPosition] = _digitButtons.ToList().IndexOf((Button)sender);
                _passcodeDots[_currPosition].Visibility = ViewStates.Visible;
                _passcodeFrames[_currPosition].Selected = false;
                _currPosition++;
                SetTextHeader();

                // The selection moves to the next frame, or on the fourth digit (_currPosition ==
                // 4) the code is applied.
                if (_currPosition < _passcodeFrames.Length)
                {
                    _passcodeFrames[_currPosition].Selected = true;
                }
                else
                {
                    ApplyPasscode();
                }
            }
        }

        /// <summary>
        /// Called after each digit, this restores the prompt and gray color after a wrong-passcode
        /// message.
        /// </summary>
        protected virtual void SetTextHeader()
        {
            TextHeader.Text = Text.Current.EnterPasscode;
            TextHeader.SetTextColor(Resources.GetColor(Resource.Color.ics_gray));
        }

        protected virtual void ApplyPasscode()
        {
            // Digits {1, 2, 3, 4} join into the string "1234".
            _passcode = string.Join("", Digits);
            ConfirmPasscode();
        }

        private void OnLongBackspaceClick(object sender, System.EventArgs ev)
        {
            // A long press clears every slot up to the current one and starts over at the first
            // slot.
            for (var i = 0; i <= _currPosition; i++)
            {
                _passcodeFrames[i].Selected = false;
                _passcodeDots[i].Visibility = ViewStates.Invisible;
            }
            
            _currPosition = 0;
        }
        
        private void OnBackspaceClick(object sender, System.EventArgs ev)
        {
            // This does nothing when no digit has been entered. Otherwise it moves the selection
            // back one frame and hides that slot's dot.
            if (_currPosition > 0)
            {
                _passcodeFrames[_currPosition].Selected = false;
                _currPosition--;
                _passcodeDots[_currPosition].Visibility = ViewStates.Invisible;
                _passcodeFrames[_currPosition].Selected = true;
            }
        }

        /// <summary>
        /// Hides all dots, rewinds _currPosition to 0 and selects the first frame. It runs on every
        /// resume and after a wrong code.
        /// </summary>
        protected void RefreshViews()
        {
            while (_currPosition > 0)
            {
                _currPosition--;
                _passcodeFrames[_currPosition].Selected = false;
                _passcodeDots[_currPosition].Visibility = ViewStates.Invisible;
            }
            _passcodeFrames[_currPosition].Selected = true;
        }

        protected virtual void ConfirmPasscode()
        {
            if (IoCContainer.Container.Resolve<IApplicationController>().CheckPasscode(_passcode))
            {
                passcodeAccepted = true;
                SetResult(Result.Ok);
                Finish();
            }
            else
            {
                TextHeader.Text = Text.Current.WrongPasscode;
                TextHeader.SetTextColor(Resources.GetColor(Resource.Color.ics_red));
                // The entry is cleared so that the user can start over.
                _passcode = "";
                RefreshViews();
            }
        }

        /// <summary>
        /// The empty override disables the Back key, so the screen can only be left by entering the
        /// code, by Cancel or by the activity being paused.
        /// </summary>
        public override void OnBackPressed()
        {
        }
    }
}
