/*
 * Validates a category name, returning a bool and a string.
 */
using System;

namespace Logic.Categories
{
    public interface ICategoryNameValidator
    {
        Tuple<bool, string> Validate(string name);
    }
}
