/*
 * Supplies icons for account-like categories (destination, debt, balance and goal self-transfer).
 * It seeds the injected icon service with the account category text and passes every lookup
 * straight through to it. It returns Cash as the default icon.
 */
using EvdeRen.Data;
using Evderen.Services.CommonLogic.Enums;
using System.Collections.Generic;

namespace Logic.Categories
{
    public class AccountIconNames : ICategoryIconNames
    {
        private readonly ICategoryIconsService _categoryNamesService;
        private static readonly string DefaultAccountIcon = "Cash";

        public AccountIconNames(ICategoryIconsService categoryNamesService)
        {
            this._categoryNamesService = categoryNamesService;
            // Init has to run here because the service has no lookup table until it is called, and
            // every forwarding method below reads that table.
            _categoryNamesService.Init(Text.Current.AccountCategories);
        }

        /// <summary>
        /// Accepts the same four types as AccountLimits.AppropriateFor, so the icon factory and the
        /// limits factory treat the same categories as accounts.
        /// </summary>
        public bool AppropriateFor(CategoryType type)
        {
            return type == CategoryType.Destination ||
                   type == CategoryType.Debt ||
                   type == CategoryType.Balance ||
                   type == CategoryType.GoalSelfTransfer;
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
            return DefaultAccountIcon;
        }
    }
}
