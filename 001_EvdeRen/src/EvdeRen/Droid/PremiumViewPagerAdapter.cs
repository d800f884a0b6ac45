/*
 * Supplies the fragments for the premium pitch pager. A list of pitch pages is built once, during
 * construction, and each position is turned into a fragment on request. The standard list holds
 * five feature pages, and any sale pages from the promo manager are placed ahead of them.
 * PitchPage maps a position to a text and a drawable. It uses the old set or, with newPitch, the
 * newer set, and picks Russian drawables for Russian or Ukrainian in the old set.
 */
using AndroidX.Fragment.App;
using EvdeRen.Data;
using EvdeRen.Droid.Promo;
using EvdeRen.Logic;
using Logic.SaleSpace;
using System.Collections.Generic;

namespace EvdeRen.Droid
{
    public class PremiumViewPagerAdapter : FragmentStatePagerAdapter
    {
        /// <summary>
        /// Subclasses replace this list in their CreatePitchPages override. Count and GetItem read
        /// it directly.
        /// </summary>
        protected List<PitchPage> pages;
        protected IPromoManager promoManager;
        protected Android.Content.Context context;

        public PremiumViewPagerAdapter(Android.Content.Context context, FragmentManager fm) : base(fm)
        {
            this.context = context;
            promoManager = IoCContainer.Container.Resolve<IPromoManager>();
            // CreatePitchPages is virtual and is called from this constructor. An override runs
            // before any subclass constructor body, so context and promoManager are assigned first
            // to make them available to it.
            CreatePitchPages();
        }

        public override AndroidX.Fragment.App.Fragment GetItem(int position)
        {
            var page = pages[position];

            // A new fragment is built on every call from the page at that position. A position
            // outside the list throws.
            return PitchPageFragment.NewIntance(page);
        }

        public override int Count
        {
            get
            {
                return pages.Count;
            }
        }

        protected virtual void CreatePitchPages()
        {
            pages = new List<PitchPage>
            {
                new PitchPage(0),
                new PitchPage(1),
                new PitchPage(2),
                new PitchPage(3),
                new PitchPage(4)
            };

            // Sale pages go in front of the feature pages, so each feature page index shifts by
            // the number of sale pages. The activity's page mapping depends on this shift.
            pages.InsertRange(0, promoManager.GetSalePitchPages(context));
        }
    }

    public class PitchPage
    {
        public string Text { get; set; }
        public int ImageDrawableId { get; set; }

        /// <summary>
        /// This constructor leaves Text null and ImageDrawableId at 0.
        /// </summary>
        public PitchPage()
        {

        }

        public PitchPage(int position, bool newPitch = false)
        {
            // Ukrainian shares the Russian drawables. Any other language gets the English ones.
            var isRu = EvdeRen.Data.Text.Language == "ru" || EvdeRen.Data.Text.Language == "uk";

            // Positions outside 0–4 for the old set, or 0–6 for the new set, match no case. They
            // leave Text null and the drawable id at 0.
            if (!newPitch)
            {
                switch (position)
                {
                    case 0:
                        Text = EvdeRen.Data.Text.Current.PremiumUnlimTransactions;
                        ImageDrawableId = isRu ? Resource.Drawable.premium_pitch_big_transactions_ru : Resource.Drawable.premium_pitch_big_transactions_en;
                        break;
                    case 1:
                        Text = EvdeRen.Data.Text.Current.PremiumBudgetPeriod;
                        ImageDrawableId = isRu ? Resource.Drawable.premium_pitch_big_budget_ru : Resource.Drawable.premium_pitch_big_budget_en;
                        break;
                    case 2:
                        Text = EvdeRen.Data.Text.Current.PremiumSubcategoriesPromo;
                        ImageDrawableId = isRu ? Resource.Drawable.premium_pitch_big_categories_ru : Resource.Drawable.premium_pitch_big_categories_en;
                        break;
                    case 3:
                        Text = EvdeRen.Data.Text.Current.PremiumExtendedStatistic;
                        ImageDrawableId = isRu ? Resource.Drawable.premium_pitch_big_chart_ru : Resource.Drawable.premium_pitch_big_chart_en;
                        break;
                    case 4:
                        Text = EvdeRen.Data.Text.Current.PremiumWebVersionPromo;
                        ImageDrawableId = isRu ? Resource.Drawable.premium_pitch_big_devices_ru : Resource.Drawable.premium_pitch_big_devices_en;
                        break;
                }
            }
            else
            {
                switch (position)
                {
                    case 0:
                        Text = EvdeRen.Data.Text.Current.PremiumUnlimCategories2;
                        ImageDrawableId = Resource.Drawable.premium_pitch_big_set_al_dark;
                        break;
                    case 1:
                        Text = EvdeRen.Data.Text.Current.PremiumBudgetPeriod2;
                        ImageDrawableId = Resource.Drawable.premium_pitch_big_set_budget_dark;
                        break;
                    case 2:
                        Text = EvdeRen.Data.Text.Current.PremiumStatistics2;
                        ImageDrawableId = Resource.Drawable.premium_pitch_big_set_statist_dark;
                        break;
                    case 3:
                        Text = EvdeRen.Data.Text.Current.PremiumAnyDeviceses2;
                        ImageDrawableId = Resource.Drawable.premium_pitch_big_set_synhr_dark;
                        break;
                    case 4:
                        Text = EvdeRen.Data.Text.Current.PremiumTags2;
                        ImageDrawableId = Resource.Drawable.premium_pitch_big_set_tags_dark;
                        break;
                    case 5:
                        Text = EvdeRen.Data.Text.Current.PremiumDebts2;
                        ImageDrawableId = Resource.Drawable.premium_pitch_big_set_credit_dark;
                        break;
                    case 6:
                        // Position 6 is the Halloween sale page, which only the newer adapter
                        // inserts.
                        Text = EvdeRen.Data.Text.Current.PremiumHalloweenSaleText;
                        ImageDrawableId = Resource.Drawable.halloweenSaleScreen;
                        break;
                }
            }
        }
    }
}
