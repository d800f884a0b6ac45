/*
 * Turns a tap on a feed news snippet's button into an Android Intent for the caller to start,
 * after logging the tap and the snippet title to analytics. The snippet type picks the target.
 * Category snippets open either the category editor or the premium screen, depending on the
 * license and a category limit. Sync snippets go to the premium screen as the news-sync origin.
 * Every other type opens the snippet's link through a generic view action.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Net;
using EvdeRen.Data.Feed;
using EvdeRen.Droid.Premium;
using EvdeRen.Logic;
using EvdeRen.Logic.License;
using Logic.Categories;
using Java.Lang;
using Math = System.Math;
using Uri = Android.Net.Uri;

namespace EvdeRen.Droid.Classes.Feed.Ui.FeedNewsSnippets
{
    public class FeedSnippetIntentResolver
    {
        private readonly IAnalyticsService analyticsService;
        private readonly ILicenseManager licenseManager;
        private readonly ICategoryLimitsFactory categoryLimitsFactory;
        private readonly IPremiumActivityIntentFactory premiumActivityIntentFactory;

        public FeedSnippetIntentResolver(IAnalyticsService analyticsService,
            ILicenseManager licenseManager,
            ICategoryLimitsFactory categoryLimitsFactory,
            IPremiumActivityIntentFactory premiumActivityIntentFactory)
        {
            this.premiumActivityIntentFactory = premiumActivityIntentFactory;
            this.categoryLimitsFactory = categoryLimitsFactory;
            this.licenseManager = licenseManager;
            this.analyticsService = analyticsService;
        }

        public Intent GetButtonClickAction(Context context, FeedSnippetType type, string title, string actionLink)
        {
            // The event is logged before the type is checked, so it is recorded for every snippet
            // type, whatever intent comes back.
            var parameters = new Dictionary<string, string> { { "Title", title } };
            this.analyticsService.LogEvent(AnalyticEventEnum.NewsButtonClick, parameters);

            Intent intent;

            switch (type)
            {
                case FeedSnippetType.Category:
                    // Both conditions must hold to redirect: a licensed user always reaches the
                    // editor, and an unlicensed user does too while the InvoiceSender limit still
                    // allows adding a category.
                    if (!licenseManager.HasLicense && !categoryLimitsFactory.FromType(Evderen.Services.CommonLogic.Enums.CategoryType.InvoiceSender).CanAddCategory())
                    {
                        intent = this.premiumActivityIntentFactory.Create(context, EvdeRen.Premium.PremiumFromScreenEnum.Categories);
                    }
                    else
                    {
                        intent = new Intent(context, typeof(EditCategoryActivity));
                        intent.PutExtra("EditCategoryExtra_CategoryType", 6);
                    }

                    break;
                // Sync snippets skip any license check and always lead to the premium screen,
                // tagged so analytics report the origin as "card_snippet".
                case FeedSnippetType.Sync:
                    intent = this.premiumActivityIntentFactory.Create(context, EvdeRen.Premium.PremiumFromScreenEnum.NewsSync);

                    break;
                // Every other type, including enum values added later, is treated as a web-style
                // link built from actionLink.
                default:
                    intent = new Intent(Intent.ActionView, Uri.Parse(actionLink));
                    break;
            }

            return intent;
        }
    }
}
