/*
 * Inflates the calculator layout into this LinearLayout and turns each button tap into a call to
 * one of four public delegates. Digits, comma and backspace go to NumpadBtnClicked; operators,
 * percent and result go to CalcBtnClicked; note and recurring go to ServiceBtnClicked. Each of
 * these passes a CalcAction value that names the button, and a long press on backspace calls
 * ClearAll. The note and recurring buttons are kept in fields, so the host can later change their
 * icons and enabled state through the three public methods.
 */
using System;

using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.Util;
using Android.Text;
using Android.Graphics.Drawables;
using Android.Graphics;

namespace EvdeRen.Droid
{
    public class CalculatorView : LinearLayout
    {
        /// <summary>
        /// Held as fields, unlike the other buttons, because SetNoteActive, SetRecurringActive and
        /// EnableNoteAndRecurring reach them after Initialize has finished.
        /// </summary>
        private ImageButton _noteBtn;
        private ImageButton _recurringBtn;

        /// <summary>
        /// Each delegate starts as an empty lambda, so a tap before the host assigns a handler does
        /// nothing instead of throwing on a null delegate. Assigning with = replaces the current
        /// handler, while += adds to it.
        /// </summary>
        public Action<CalcAction> CalcBtnClicked = b => { };
        public Action<CalcAction> NumpadBtnClicked = b => { };
        public Action<CalcAction> ServiceBtnClicked = b => { };
        public Action ClearAll = () => { };

        public CalculatorView(Context context)
            : base(context)
        {
            Initialize();
        }

        public CalculatorView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
        }

        public CalculatorView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize();
        }

        /// <summary>
        /// Every constructor runs this. Inflating with attachToRoot true makes the layout's views
        /// children of this view, which is what lets the FindViewById calls below find them. If an
        /// id is missing from the layout, the lookup returns null and the first use of that button
        /// throws.
        /// </summary>
        private void Initialize()
        {
            var inflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
            inflater.Inflate(Resource.Layout.view_calculator, this, true);

            var btnNumZero = FindViewById<Button>(Resource.Id.btnNumpadZero);
            var btnNumOne = FindViewById<Button>(Resource.Id.btnNumpadOne);
            var btnNumTwo = FindViewById<Button>(Resource.Id.btnNumpadTwo);
            var btnNumThree = FindViewById<Button>(Resource.Id.btnNumpadThree);
            var btnNumFour = FindViewById<Button>(Resource.Id.btnNumpadFour);
            var btnNumFive = FindViewById<Button>(Resource.Id.btnNumpadFive);
            var btnNumSix = FindViewById<Button>(Resource.Id.btnNumpadSix);
            var btnNumSeven = FindViewById<Button>(Resource.Id.btnNumpadSeven);
            var btnNumEight = FindViewById<Button>(Resource.Id.btnNumpadEight);
            var btnNumNine = FindViewById<Button>(Resource.Id.btnNumpadNine);

            // All ten digit buttons get the same thin face. Comma, backspace and the operators are
            // ImageButtons and show icons rather than text.
            btnNumZero.Typeface = TypeFaces.GetTypeFace(this.Context, "Roboto-Thin.ttf");
            btnNumOne.Typeface = TypeFaces.GetTypeFace(this.Context, "Roboto-Thin.ttf");
            btnNumTwo.Typeface = TypeFaces.GetTypeFace(this.Context, "Roboto-Thin.ttf");
            btnNumThree.Typeface = TypeFaces.GetTypeFace(this.Context, "Roboto-Thin.ttf");
            btnNumFour.Typeface = TypeFaces.GetTypeFace(this.Context, "Roboto-Thin.ttf");
            btnNumFive.Typeface = TypeFaces.GetTypeFace(this.Context, "Roboto-Thin.ttf");
            btnNumSix.Typeface = TypeFaces.GetTypeFace(this.Context, "Roboto-Thin.ttf");
            btnNumSeven.Typeface = TypeFaces.GetTypeFace(this.Context, "Roboto-Thin.ttf");
            btnNumEight.Typeface = TypeFaces.GetTypeFace(this.Context, "Roboto-Thin.ttf");
            btnNumNine.Typeface = TypeFaces.GetTypeFace(this.Context, "Roboto-Thin.ttf");

            var btnComma = FindViewById<ImageButton>(Resource.Id.btnNumpadComma);
            // Typed as View because only Click, LongClickable and LongClick are used on it.
            View btnBackspace = FindViewById<ImageButton>(Resource.Id.btnNumpadBackspace);
            var btnPlus = FindViewById<ImageButton>(Resource.Id.btnCalcPlus);
            var btnMinus = FindViewById<ImageButton>(Resource.Id.btnCalcMinus);
            var btnDivision = FindViewById<ImageButton>(Resource.Id.btnCalcDivision);
            var btnMultiply = FindViewById<ImageButton>(Resource.Id.btnCalcMultiply);
            var btnPercent = FindViewById<ImageButton>(Resource.Id.btnCalcPercent);
            _noteBtn = FindViewById<ImageButton>(Resource.Id.btnCalcNote);
            _recurringBtn = FindViewById<ImageButton>(Resource.Id.btnCalcRecurring);
            var btnResult = FindViewById<ImageButton>(Resource.Id.btnCalcResult);

            // Each lambda captures a fixed CalcAction, so one handler can tell the keys apart by
            // value. For example, tapping 7 calls NumpadBtnClicked(CalcAction.NumpadSeven).
            btnNumZero.Click += (sender, e) => NumpadBtnClicked(CalcAction.NumpadZero);
            btnNumOne.Click += (sender, e) => NumpadBtnClicked(CalcAction.NumpadOne);
            btnNumTwo.Click += (sender, e) => NumpadBtnClicked(CalcAction.NumpadTwo);
            btnNumThree.Click += (sender, e) => NumpadBtnClicked(CalcAction.NumpadThree);
            btnNumFour.Click += (sender, e) => NumpadBtnClicked(CalcAction.NumpadFour);
            btnNumFive.Click += (sender, e) => NumpadBtnClicked(CalcAction.NumpadFive);
            btnNumSix.Click += (sender, e) => NumpadBtnClicked(CalcAction.NumpadSix);
            btnNumSeven.Click += (sender, e) => NumpadBtnClicked(CalcAction.NumpadSeven);
            btnNumEight.Click += (sender, e) => NumpadBtnClicked(CalcAction.NumpadEight);
            btnNumNine.Click += (sender, e) => NumpadBtnClicked(CalcAction.NumpadNine);
            btnComma.Click += (sender, e) => NumpadBtnClicked(CalcAction.Comma);
            btnBackspace.Click += (sender, e) => NumpadBtnClicked(CalcAction.Backspace);
            // Long-press events reach LongClick only while the view is long-clickable. This is set
            // explicitly so that holding backspace clears everything through ClearAll.
            btnBackspace.LongClickable = true;
            btnBackspace.LongClick += (sender, e) => ClearAll();

            btnPlus.Click += (sender, e) => CalcBtnClicked(CalcAction.Addition);
            btnMinus.Click += (sender, e) => CalcBtnClicked(CalcAction.Substraction);
            btnDivision.Click += (sender, e) => CalcBtnClicked(CalcAction.Division);
            btnMultiply.Click += (sender, e) => CalcBtnClicked(CalcAction.Multiplication);
            btnPercent.Click += (sender, e) => CalcBtnClicked(CalcAction.Percent);
            _noteBtn.Click += (sender, e) => ServiceBtnClicked(CalcAction.Note);
            _recurringBtn.Click += (sender, e) => ServiceBtnClicked(CalcAction.Recurring);
            // Result goes through CalcBtnClicked, the same channel as the operators. The handler
            // must tell it apart by its CalcAction value.
            btnResult.Click += (sender, e) => CalcBtnClicked(CalcAction.Result);
        }

        /// <summary>
        /// true shows the active drawable and false restores the normal icon. Only the image
        /// changes; the enabled state is left as it was.
        /// </summary>
        public void SetNoteActive(bool active)
        {
            _noteBtn.SetImageResource(active ? Resource.Drawable.note_icon_active : Resource.Drawable.note_icon);
        }

        public void SetRecurringActive(bool active)
        {
            _recurringBtn.SetImageResource(active ? Resource.Drawable.recurring_icon_active : Resource.Drawable.recurring_button_icon);
        }

        /// <summary>
        /// enableRecurring defaults to false, so a call such as EnableNoteAndRecurring(true)
        /// enables note and at the same time disables recurring. A disabled button delivers no
        /// Click, so ServiceBtnClicked is not raised for it.
        /// </summary>
        public void EnableNoteAndRecurring(bool enableNote, bool enableRecurring = false)
        {
            _noteBtn.Enabled = enableNote;
            _recurringBtn.Enabled = enableRecurring;
        }
    }
}
