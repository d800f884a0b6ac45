/*
 * Selects the limits policy for a category type. It takes the first injected ICategoryLimits whose
 * AppropriateFor accepts the type and throws ArgumentException if none does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evderen.Services.CommonLogic.Enums;

namespace Logic.Categories
{
    public class CategoryLimitsFactory : ICategoryLimitsFactory
    {
        private readonly IEnumerable<ICategoryLimits> _categoryLimitsList;

        public CategoryLimitsFactory(IEnumerable<ICategoryLimits> categoryLimitsList)
        {
            this._categoryLimitsList = categoryLimitsList;
        }

        public ICategoryLimits FromType(CategoryType type)
        {
            // When several policies accept a type, the injection order decides which one is
            // returned.
            var categoryLimit = _categoryLimitsList.FirstOrDefault(c => c.AppropriateFor(type));
            if (categoryLimit == null)
            {
                throw new ArgumentException("Cant find appropriate CategoryLimits class for this category type");
            }
            return categoryLimit;
        }
    }
}
