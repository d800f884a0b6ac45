/*
 * Picks the icon-name provider for a category type. It takes the first injected provider whose
 * AppropriateFor accepts the type and throws ArgumentException when none does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evderen.Services.CommonLogic.Enums;

namespace Logic.Categories
{
    public class CategoryIconNamesFactory : ICategoryIconNamesFactory
    {
        private readonly IEnumerable<ICategoryIconNames> _categoryIconsList;

        public CategoryIconNamesFactory(IEnumerable<ICategoryIconNames> categoryIconsList)
        {
            this._categoryIconsList = categoryIconsList;
        }

        public ICategoryIconNames FromType(CategoryType type)
        {
            // If two providers accept the same type, the one earlier in the injected sequence
            // wins.
            var categoryIconName = _categoryIconsList.FirstOrDefault(c => c.AppropriateFor(type));
            if (categoryIconName == null)
            {
                throw new ArgumentException("Cant find appropriate CategoryIcons class for this category type");
            }
            return categoryIconName;
        }
    }
}
