/*
 * Popup pitch for the one-year premium plan. It shows a title, six benefit rows each with an icon
 * and text, a close button and a premium buttons view found in the layout. OnCreate relies on the
 * base to resolve services, then sets the layout, injects views and assigns premiumButtonsView, so
 * the base can forward billing results and disconnect billing later. The close button returns
 * Canceled.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Com.Lilarcor.Cheeseknife;
using EvdeRen.Data;
using View = Android.Views.View;
using Enum = System.Enum;
using EvdeRen.Logic;
using EvdeRen.Premium;

namespace EvdeRen.Droid.Classes._Activities.PremiumScreens
{
    [Activity(Theme = "@style/ThemeLight", ScreenOrientation = ScreenOrientation.Portrait, Name = "com.torrovan.evderen.material.PremiumPitchActivityYearPopup")]
    [MetaData("android.support.PARENT_ACTIVITY", Value = "com.torrovan.evderen.material.MainScreenActivity")]
    public class PremiumPitchActivityYearPopup : PremiumPitchActivityBase
    {
        [InjectView(Resource.Id.popup_pitch_year_close_btn)]
        ImageButton closeBtn;

        [InjectView(Resource.Id.popup_pitch_year_title_text)]
        TextView title;

        [InjectView(Resource.Id.popup_pitch_year_pros_categories)]
        PitchDescriptionRowView categoriesTxt;

        [InjectView(Resource.Id.popup_pitch_year_pros_budget)]
        PitchDescriptionRowView budgetTxt;

        [InjectView(Resource.Id.popup_pitch_year_pros_stat)]
        PitchDescriptionRowView statTxt;

        [InjectView(Resource.Id.popup_pitch_year_pros_tags)]
        PitchDescriptionRowView tagsTxt;

        [InjectView(Resource.Id.popup_pitch_year_pros_debt)]
        PitchDescriptionRowView debtTxt;

        [InjectView(Resource.Id.popup_pitch_year_pros_sync)]
        PitchDescriptionRowView syncTxt;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.premium_pitch_year_popup);
            Cheeseknife.Inject(this);
            // Assigned to the base field that OnActivityResult and OnDestroy use.
            premiumButtonsView = FindViewById<PremiumButtonsViewBase>(Resource.Id.year_popup_pitch_platinum_buttons_view_base);

            SetupTexts();

            // Only the buttons view gets the FromYearPitchPopup source; this code does not set the
            // activity's own fromScreen, which OnBackPressed and HandleSucessfullPurchase read.
            premiumButtonsView.SetFromScreen(PremiumFromScreenEnum.FromYearPitchPopup);

            title.Text = Text.Current.PremiumVersion;
            closeBtn.Click += OnCloseBtn;
        }

        private void SetupTexts()
        {
            // Each row gets its icon here and its localized text below.
            categoriesTxt.SetImage(Resource.Drawable.year_popup_pros_1_categories);
            budgetTxt.SetImage(Resource.Drawable.year_popup_pros_3_budget);
            statTxt.SetImage(Resource.Drawable.year_popup_pros_5_stat);
            tagsTxt.SetImage(Resource.Drawable.year_popup_pros_6_tags);
            debtTxt.SetImage(Resource.Drawable.year_popup_pros_2_debt);
            syncTxt.SetImage(Resource.Drawable.year_popup_pros_4_sync);

            categoriesTxt.SetText(Text.Current.PremiumProsCategories);
            budgetTxt.SetText(Text.Current.PremiumProsBudget);
            statTxt.SetText(Text.Current.PremiumProsStats);
            tagsTxt.SetText(Text.Current.PremiumProsTags);
            debtTxt.SetText(Text.Current.PremiumProsDebts);
            syncTxt.SetText(Text.Current.PremiumProsSync);

            FixSizeFor480x800();
        }

        private void FixSizeFor480x800()
        {
            // Shrinks the text of all six rows only when the config_dpMode string resource is
            // "hdpi"; any other value keeps the default size.
            if (Resources.GetString(Resource.String.config_dpMode) == "hdpi")
            {
                categoriesTxt.DecreaseTextSize();
                budgetTxt.DecreaseTextSize();
                statTxt.DecreaseTextSize();
                tagsTxt.DecreaseTextSize();
                debtTxt.DecreaseTextSize();
                syncTxt.DecreaseTextSize();
            }
        }
    }
}
