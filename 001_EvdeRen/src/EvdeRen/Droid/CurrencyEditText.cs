/*
 * An EditText with no keyboard input type that stays focusable by touch. It draws a currency label
 * inside its right edge, on top of the normal drawing.
 */
using System;

using Android.Content;
using Android.Util;
using Android.Widget;
using Android.Graphics;

namespace EvdeRen.Droid
{
    public class CurrencyEditText : EditText
    {
        private string _currencyId = "";
        private int markMarginRight = MultipleScreens.DpToPx(12);

        public CurrencyEditText(IntPtr i, Android.Runtime.JniHandleOwnership j) : base(i, j)
        { }

        public CurrencyEditText(Context context) : base(context)
        {
            Initialize();
        }

        public CurrencyEditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public CurrencyEditText(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            // InputTypes.Null removes the text input type. The two focus flags below keep the
            // field able to take focus by touch.
            this.InputType = Android.Text.InputTypes.Null;
            this.Focusable = true;
            this.FocusableInTouchMode = true;
        }

        public void SetCurrency(string currencyId)
        {
            _currencyId = currencyId;
            // Invalidate schedules a redraw so Draw picks up the new label. A null or empty id
            // removes the label on the next draw.
            this.Invalidate();
        }

        public override void Draw(Canvas canvas)
        {
            base.Draw(canvas);

            if (!String.IsNullOrEmpty(_currencyId))
            {
                var paint = new Paint();
                paint.AntiAlias = true;
                paint.Color = Android.Graphics.Color.Rgb(61, 61, 61);
                paint.TextSize = MultipleScreens.DpToPx(16);
                paint.SetTypeface(TypeFaces.GetTypeFace(this.Context, "Roboto-Light.ttf"));

                var textWidth = paint.MeasureText(_currencyId);
                // Ascent is negative, so the absolute sum gives the glyph height above the
                // baseline less the descent. For example, ascent -15 and descent 4 give 11.
                var textHeight = Math.Abs(paint.GetFontMetrics().Descent + paint.GetFontMetrics().Ascent);

                // Adding ScrollX keeps the label at the visible right edge while the text is
                // scrolled. For example, Width 300, a margin of 36 px and a text width of 30 give
                // x = 234 + ScrollX. Height / 2 uses integer division, and the baseline is then
                // shifted down by half the text height.
                var x = Width - markMarginRight - textWidth + ScrollX;
                var y = Height / 2 + textHeight / 2;

                canvas.DrawText(_currencyId, x, y, paint);
                // A new Paint is created on each draw and disposed here.
                paint.Dispose();
            }
        }
    }
}
