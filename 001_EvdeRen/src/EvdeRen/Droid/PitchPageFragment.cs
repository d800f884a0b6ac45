/*
 * Builds one page of a sales pitch pager. NewIntance stores the page's text and drawable id in the
 * fragment arguments, and OnCreateView reads them back to build a vertical layout with the image
 * above the text.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace EvdeRen.Droid
{
    public class PitchPageFragment : Fragment
    {
        public static Fragment NewIntance(PitchPage page)
        {
            var result = new PitchPageFragment();
            // Keeping the data in Arguments rather than in fields lets Android restore it when it
            // recreates the fragment.
            result.Arguments = new Bundle();
            result.Arguments.PutString("pitch_page_text", page.Text);
            result.Arguments.PutInt("pitch_page_drawable_id", page.ImageDrawableId);
            return result;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var layout = new LinearLayout(Activity) { Orientation = Orientation.Vertical };
            layout.SetGravity(GravityFlags.CenterHorizontal);

            var image = new ImageView(Activity);
            image.SetImageResource(Arguments.GetInt("pitch_page_drawable_id", 0));
            // Height 0 with weight 1 lets the image take all the vertical space the text leaves.
            image.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, 0) { Weight = 1 };
            layout.AddView(image);

            var text = new TextView(Activity) { Gravity = GravityFlags.Center };
            text.Text = Arguments.GetString("pitch_page_text");
            text.Typeface = TypeFaces.GetTypeFace(Activity, "Roboto-Regular.ttf");
            layout.AddView(text);

            return layout;
        }
    }
}
