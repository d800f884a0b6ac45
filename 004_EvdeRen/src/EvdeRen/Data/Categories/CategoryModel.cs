/*
 * Plain data holder for a category: its display fields, currency and amount, parent link, sort
 * order, and flags for the default account and for exclusion from the balance.
 */
using Evderen.Services.CommonLogic.Enums;

namespace EvdeRen.Data.Categories
{
    public class CategoryModel
    {
        public string Name { get; set; }
        public CategoryType CategoryType { get; set; }
        public string Icon { get; set; }
        public string CurrencyId { get; set; }
        public decimal Amount { get; set; }
        public bool IsDefaultAccount { get; set; }
        public string ParentUid { get; set; }
        public int Order { get; set; }
        public bool ExceptFromBalance { get; set; }
    }
}
