/*
 * Chooses the premium upsell promo button: whether to show it, and which text and target screen it
 * gets. IsPromoBtnNeedToBeShown checks the license and the number of categories from
 * ICategoryService. GetPromoBtnInfo draws one of six fixed title and screen pairs at random.
 */
using EvdeRen.Data;
using EvdeRen.Logic.Categories;
using EvdeRen.Logic.License;
using EvdeRen.Premium;
using System;
using System.Linq;
using Evderen.Services.CommonLogic.Enums;

namespace EvdeRen.Logic
{
    public class UpsaleManager : IUpsaleManager
    {
        private class UpsaleTitle
        {
            public PremiumFromScreenEnum FromScreen { get; set; }
            public string Title { get; set; }
        }

        /// <summary>
        /// Titles are read from Text.Current when the manager is constructed, so a later change of
        /// Text.Current does not reach an existing instance.
        /// </summary>
        private readonly UpsaleTitle[] titles = new UpsaleTitle[]
        {
            new UpsaleTitle()
            {
                Title = Text.Current.PremiumBtnCategoriesTitle,
                FromScreen = PremiumFromScreenEnum.FromAddTransactionOrCategory
            },
            new UpsaleTitle()
            {
                Title = Text.Current.PremiumBtnTagsTitle,
                FromScreen = PremiumFromScreenEnum.FromTags
            },
            new UpsaleTitle()
            {
                Title = Text.Current.PremiumBtnSyncTitle,
                FromScreen = PremiumFromScreenEnum.FromSyncTap
            },
            new UpsaleTitle()
            {
                Title = Text.Current.PremiumBtnFamilyTitle,
                FromScreen = PremiumFromScreenEnum.FromFamilyBudget
            },
            new UpsaleTitle()
            {
                Title = Text.Current.PremiumBtnStatisticTitle,
                FromScreen = PremiumFromScreenEnum.FromExtendedStatistic
            },
            new UpsaleTitle()
            {
                Title = Text.Current.PremiumBtnPromoTitle,
                FromScreen = PremiumFromScreenEnum.FromExpiredLicence
            }
        };

        /// <summary>
        /// One Random per manager, created in the constructor and reused for every GetPromoBtnInfo
        /// call.
        /// </summary>
        private readonly Random random;
        private readonly ILicenseManager licenseManger;
        private readonly ICategoryService categoryService;

        public UpsaleManager(ILicenseManager licenseManger, ICategoryService categoryService)
        {
            this.categoryService = categoryService;
            this.licenseManger = licenseManger;
            random = new Random();
        }

        /// <summary>
        /// Counts expense plus income categories; the button shows only with 7 or fewer in total
        /// and no license. Example: 5 expense and 2 income give 7, so it shows when unlicensed; one
        /// more category hides it.
        /// </summary>
        public bool IsPromoBtnNeedToBeShown
        {
            get
            {
                var expenseCategories = categoryService.Get(Evderen.Services.CommonLogic.Enums.CategoryType.Expense, false);
                var incomeCategories = categoryService.Get(Evderen.Services.CommonLogic.Enums.CategoryType.Income, false);

                //Start #17 #1836 Отображение йоты при скрытии всех категорий
                //Переделал условие для книпки. Отображаем только, когда категорий не больше 7.
                return (expenseCategories.Count + incomeCategories.Count <= 7) && !licenseManger.HasLicense;
                //End
            }
        }

        public Tuple<PremiumFromScreenEnum, string> GetPromoBtnInfo()
        {
            // Next's upper bound is exclusive, so index runs from 0 to 5 and each pair is equally
            // likely.
            int index = random.Next(0, titles.Length);
            return new Tuple<PremiumFromScreenEnum, string>(titles[index].FromScreen, titles[index].Title);
        }
    }
}
