/*
 * One row of a premium pitch: an icon on the left and a text filling the rest. Both children are
 * built in code when the view is inflated from XML. Callers then set the image and text, and may
 * shrink the text.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace EvdeRen.Droid.Classes._Activities.PremiumScreens
{
    public class PitchDescriptionRowView : LinearLayout
    {
        private const float DecreasedTextSizeDp = 12;

        private ImageView _image;
        private TextView _text;

        public PitchDescriptionRowView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public PitchDescriptionRowView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        private void Initialize()
        {
            Orientation = Orientation.Horizontal;
            SetGravity(GravityFlags.CenterVertical);

            _image = new ImageView(Context);
            // The icon is a fixed 32 dp square, converted to pixels for the current screen
            // density.
            _image.LayoutParameters = new LinearLayout.LayoutParams(MultipleScreens.DpToPx(32), MultipleScreens.DpToPx(32));
            AddView(_image);

            _text = new TextView(Context);
            // Zero width with weight 1 makes the text take all width left after the 32 dp icon and
            // its 12 dp margin.
            var textParams = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent) { Weight = 1 };
            textParams.SetMargins(MultipleScreens.DpToPx(12), 0, 0, 0);
            _text.LayoutParameters = textParams;
            _text.Typeface = TypeFaces.GetTypeFace(Context, "Roboto-Regular.ttf");
            AddView(_text);
        }

        public void SetImage(int drawableId)
        {
            _image.SetImageResource(drawableId);
        }

        public void SetText(string text)
        {
            _text.Text = text;
        }

        public void DecreaseTextSize()
        {
            // Sets 12 in density-independent units, matching how the row's other sizes are given.
            _text.SetTextSize(ComplexUnitType.Dip, DecreasedTextSizeDp);
        }
    }
}
