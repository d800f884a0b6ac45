/*
 * Builds new Category objects that have a fresh uid from the id factory and creation times from
 * the date-time service. Both overloads produce an undeleted category with Free set to true and
 * with creation and change timestamps that are equal. The parameter overload fills in the default
 * currency and the type's default icon when they are empty, whereas the model overload copies the
 * model's values as given.
 */
using System;
using EvdeRen.Data;
using EvdeRen.Data.Categories;
using EvdeRen.Logic.Services;
using Evderen.Services.CommonLogic.Enums;
using Logic.Categories;
using Services.CommonLogic.Common;

namespace EvdeRen.Logic.Categories.Factories
{
    public class CategoryFactory : ICategoryFactory
    {
        private readonly IIdFactory idFactory;
        private readonly IDateTimeService dateTimeService;
        private readonly ICurrencyService currencyService;

        private ICategoryIconNamesFactory categoryIconNamesFactory;

        public CategoryFactory(
            IIdFactory idFactory, 
            IDateTimeService dateTimeService, 
            ICurrencyService currencyService,
            ICategoryIconNamesFactory categoryIconNamesFactory
        )
        {
            this.categoryIconNamesFactory = categoryIconNamesFactory;
            this.currencyService = currencyService;
            this.dateTimeService = dateTimeService;
            this.idFactory = idFactory;
        }
        /// <summary>
        /// Used by CategoryUiController.Create with an empty parent and order 0, so new categories
        /// start at the top level with the lowest order value.
        /// </summary>
        public Category Create(
            string name, 
            CategoryType type, 
            string iconName, 
            string currencyId, 
            decimal amount, 
            string parentId, 
            int order, 
            bool exceptFromBalance, 
            bool defaultAccount
        ) {
            // The clock is read once, so CreatedDate matches GoalClosedDate and CreatedTimestamp
            // matches Timestamp exactly.
            DateTime now = dateTimeService.Now;
            long utcTicks = dateTimeService.UtcTicks;

            // Null or empty values fall back to defaults: the currency service's default code, and
            // the default icon for the given category type.
            if(string.IsNullOrEmpty(currencyId)) {
                currencyId = currencyService.DefaultCurrencyCode;
            }

            if(string.IsNullOrEmpty(iconName)) {
                iconName = categoryIconNamesFactory.FromType(type).GetDefaultIcon(); 
            }

            return new Category
            {
                Uid = idFactory.Create(),
                Name = name,
                CategoryType = type,
                Icon = iconName,
                CurrencyId = currencyId,
                Amount = amount,
                IsDefaultAccount = defaultAccount,
                CreatedDate = now,
                ParentUid = parentId,
                Deleted = false,
                DeletedWithTransactions = false,
				GoalClosedDate = now,
                Order = order,
                CreatedTimestamp = utcTicks,
                Timestamp = utcTicks,
                Free = true,
                ExceptFromBalance = exceptFromBalance
            };
        }

        /// <summary>
        /// No defaults are applied here, so an empty currency or icon in the model is kept as it
        /// is.
        /// </summary>
        public Category Create(CategoryModel model)
        {
            var now = dateTimeService.Now;
            var utcTicks = dateTimeService.UtcTicks;

            return new Category()
            {
                Uid = idFactory.Create(),
                Name = model.Name,
                CategoryType = model.CategoryType,
                Icon = model.Icon,
                CurrencyId = model.CurrencyId,
                Amount = model.Amount,       
                IsDefaultAccount = model.IsDefaultAccount,
                CreatedDate = now,
                ParentUid = model.ParentUid,
                Deleted = false,
                DeletedWithTransactions = false,
                GoalClosedDate = now,
                Order = model.Order,
                CreatedTimestamp = utcTicks,
                Timestamp = utcTicks,
                Free = true,
                ExceptFromBalance = model.ExceptFromBalance
            };
        }
    }
}
