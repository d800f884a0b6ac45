/*
 * Validates amount text for a category type; Validate returns a nullable decimal with a string.
 */
using System;
using Evderen.Services.CommonLogic.Enums;

namespace Logic.Categories
{
    public interface ICategoryAmountValidator
    {
        bool AppropriateFor(CategoryType type);

        Tuple<decimal?, string> Validate(string strAmount);
    }
}
