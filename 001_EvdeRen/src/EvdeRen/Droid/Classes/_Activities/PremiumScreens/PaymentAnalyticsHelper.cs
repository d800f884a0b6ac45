/*
 * Converts the origin of a premium screen into the short label sent as "FromScreen" in purchase
 * analytics. Each known origin maps to a fixed snake_case string. Several labels differ from the
 * enum names: RegisterProfile reports "create_profile", NewsSync "card_snippet", and
 * PlatinumAfterOnboardingPitch "platinum_first_pitch". PlatinumAfterSync reuses "menu_platinum",
 * so it cannot be told apart from MenuPlatinum in reports. The result is never empty.
 */
using EvdeRen.Premium;
using Debug = System.Diagnostics.Debug;

namespace EvdeRen.Droid.Classes._Activities.PremiumScreens
{
	public static class PaymentAnalyticsHelper
	{
		public static string GetFromScreenName(PremiumFromScreenEnum fromScreen)
		{
			// This empty value is never returned, because every branch, including the default,
			// assigns a label.
			var fromScreenName = string.Empty;
			switch (fromScreen)
			{
				case PremiumFromScreenEnum.Menu:
					fromScreenName = "menu";
					break;
				case PremiumFromScreenEnum.Sync:
					fromScreenName = "sync";
					break;
				case PremiumFromScreenEnum.Tags:
					fromScreenName = "tags";
					break;
				case PremiumFromScreenEnum.Filter:
					fromScreenName = "filter";
					break;
				case PremiumFromScreenEnum.Categories:
					fromScreenName = "categories";
					break;
				case PremiumFromScreenEnum.CategoryType:
					fromScreenName = "category_type";
					break;
				case PremiumFromScreenEnum.SelectFreeCategories:
					fromScreenName = "select_free_categories";
					break;
				case PremiumFromScreenEnum.Blocked:
					fromScreenName = "blocked";
					break;
				case PremiumFromScreenEnum.Budget:
					fromScreenName = "budget";
					break;
				case PremiumFromScreenEnum.Snippets50:
					fromScreenName = "snippets50";
					break;
				case PremiumFromScreenEnum.MenuPlatinum:
					fromScreenName = "menu_platinum";
					break;
				case PremiumFromScreenEnum.BottomButton:
					fromScreenName = "bottom_button";
					break;
				case PremiumFromScreenEnum.Push:
					fromScreenName = "push";
					break;
				case PremiumFromScreenEnum.Export:
					fromScreenName = "export";
					break;
				case PremiumFromScreenEnum.RegisterProfile:
					fromScreenName = "create_profile";
					break;
				case PremiumFromScreenEnum.InnerSale:
					fromScreenName = "inner_sale";
					break;
				case PremiumFromScreenEnum.LoginExpiredLicense:
					fromScreenName = "login_expired_license";
					break;
				case PremiumFromScreenEnum.PremiumAfterOnboardingPitch:
				    fromScreenName = "premium_after_onboarding_pitch";
				    break;
				case PremiumFromScreenEnum.PlatinumAfterOnboardingPitch:
					fromScreenName = "platinum_first_pitch";
				    break;
				// Shares its label with MenuPlatinum, so the two origins merge in analytics.
				case PremiumFromScreenEnum.PlatinumAfterSync:
					fromScreenName = "menu_platinum";
				    break;
				case PremiumFromScreenEnum.SnippetsTrial:
					fromScreenName = "snippets_trial";
				    break;
                case PremiumFromScreenEnum.RegularSale:
                    fromScreenName = "regular_sale";
                    break;
                case PremiumFromScreenEnum.NewsSync:
                    // The news-sync origin is labelled after the feed card rather than the enum
                    // name.
                    fromScreenName = "card_snippet";
                    break;
                case PremiumFromScreenEnum.LogoutWithoutLicense:
                    fromScreenName = "logout_without_license";
                    break;
                case PremiumFromScreenEnum.StartYear:
                    fromScreenName = "start_year";
                    break;
                case PremiumFromScreenEnum.ForceIn24Hours:
                    fromScreenName = "force_in_24_hours";
                    break;
                default:
					// Unlisted values still produce a readable label, for example "unknown from
					// screen " followed by the enum member's name, or by its number when the value
					// is undefined.
					fromScreenName = "unknown from screen " + fromScreen;
					break;
			}
			return fromScreenName;
		}
	}
}
