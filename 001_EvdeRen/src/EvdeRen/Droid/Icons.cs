/*
 * Maps an icon name to a drawable resource id, and falls back to a default drawable chosen by
 * category type when no matching drawable exists.
 */
namespace EvdeRen.Droid
{
    using System;

    using Evderen.Services.CommonLogic.Enums;
    using Android.App;
    using Android.Content;
    using Android.Runtime;

    public static class Icons
    {
        /// <summary>
        /// Looks up "ic_ms_" + icon in lower case, e.g. "Food" becomes "ic_ms_food". GetIdentifier
        /// returns 0 when nothing matches, and the fallback name is looked up without the prefix,
        /// so the result can still be 0.
        /// </summary>
        public static int GetIconResourceId(string icon, CategoryType categoryType)
        {
            var convertedIcon = string.Format("ic_ms_{0}", icon);
            var result = Android.App.Application.
                Context.Resources.GetIdentifier(convertedIcon.ToLower(), "drawable", Android.App.Application.Context.PackageName);

            if (result == 0)
            {
                return Android.App.Application.Context.Resources.GetIdentifier(GetDefualtResourceId(categoryType).ToLower(), "drawable", Android.App.Application.Context.PackageName);
            }

            return result;
        }

        /// <summary>
        /// Expense, Payment, Deposite and Withdrawal map to Cash, Income maps to Salary, and
        /// Transfer, None or any other value maps to Miscellaneous.
        /// </summary>
        private static string GetDefualtResourceId(Evderen.Services.CommonLogic.Enums.CategoryType categoryType)
        {
            switch (categoryType)
            {
                case CategoryType.Expense:
                case CategoryType.Payment:
                case CategoryType.Deposite:
                case CategoryType.Withdrawal:
                    return "Cash";

                case CategoryType.Income:
                    return "Salary";

                case CategoryType.Transfer:
                case CategoryType.None:
                    return "Miscellaneous";
            }

            return "Miscellaneous";
        }
    }
}
