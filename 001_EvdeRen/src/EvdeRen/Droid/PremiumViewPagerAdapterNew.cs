/*
 * Builds the newer set of six feature pages, then puts the sale pages in front of them. If the
 * Halloween sale is on, its page is placed before everything else. For example, one sale page plus
 * Halloween gives Halloween, sale, and then features 0–5, eight pages in all.
 */
using Android.Content;
using AndroidX.Fragment.App;
using EvdeRen.Droid.Promo;
using EvdeRen.Logic;

namespace EvdeRen.Droid
{
    public class PremiumViewPagerAdapterNew : PremiumViewPagerAdapter
    {
        public PremiumViewPagerAdapterNew(Context context, FragmentManager fm) : base(context, fm)
        {

        }

        protected override void CreatePitchPages()
        {
            pages = new System.Collections.Generic.List<PitchPage>
            {
                new PitchPage(0, true),
                new PitchPage(1, true),
                new PitchPage(2, true),
                new PitchPage(3, true),
                new PitchPage(4, true),
                new PitchPage(5, true),
            };

            pages.InsertRange(0, promoManager.GetSalePitchPages(context));

            if (promoManager.IsHalloweenSaleEnabled(context))
            {
                pages.Insert(0, new PitchPage(6, true));
            }
        }
    }
}
