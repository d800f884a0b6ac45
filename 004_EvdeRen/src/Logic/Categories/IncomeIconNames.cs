/*
 * Supplies icons for income categories only. It seeds the injected icon service with the income
 * category text, forwards every lookup to it, and returns Salary as the default icon.
 */
using EvdeRen.Data;
using Evderen.Services.CommonLogic.Enums;
using System.Collections.Generic;

namespace Logic.Categories
{
    public class IncomeIconNames : ICategoryIconNames
    {
        private static readonly string DefaultIncome = "Salary";
        private readonly ICategoryIconsService _categoryNamesService;

        public IncomeIconNames(ICategoryIconsService categoryNamesService)
        {
            this._categoryNamesService = categoryNamesService;
            // Building the map here means lookups work as soon as the object exists. The parsing
            // of key=value lines and the built-in fallbacks are done by the service.
            _categoryNamesService.Init(Text.Current.IncomeCategories);    
        }

        public bool AppropriateFor(CategoryType type)
        {
            // Income is the only accepted type, unlike the account and expense providers, which
            // each accept several.
            return type == CategoryType.Income;
        }

        public IEnumerable<string> GetIcons()
        {
            return _categoryNamesService.GetIcons();
        }

        public IEnumerable<string> GetIconNames()
        {
            return _categoryNamesService.GetIconNames();
        }

        public string TryGetIconNameForCategory(Category category)
        {
            return _categoryNamesService.TryGetIconNameForCategory(category);
        }

        public string TryGetIconByName(string iconName)
        {
            return _categoryNamesService.TryGetIconByName(iconName);
        }

        public string GetDefaultIcon()
        {
            return DefaultIncome;
        }
    }
}
