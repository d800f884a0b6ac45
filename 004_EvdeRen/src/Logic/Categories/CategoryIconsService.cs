/*
 * Builds a map from names to icons out of localized text and answers icon lookups from it. Init
 * parses the given text plus the shared additional-categories text as key=value lines. It then
 * maps every built-in general and additional icon to itself, unless its name is already a key.
 * Lookups return an empty string for an absent key, and the list methods return sorted, distinct
 * values or keys. Init must run before any lookup, since the map is null until then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EvdeRen.Data;

namespace Logic.Categories
{
    public class CategoryIconsService : ICategoryIconsService
    {
        /// <summary>
        /// Null until Init runs; each call to Init replaces the whole map.
        /// </summary>
        private Dictionary<string, string> _icons;
        /// <summary>
        /// These icons are reported by IsGeneralIcon and are also added to the map as self-mapped
        /// entries.
        /// </summary>
        private readonly string[] GeneralIcons = new string[]
        {
            "Bank",
            "Bars",
            "Beauty",
            "Bonus",
            "Books",
            "Business",
            "Car",
            "Card",
            "Cash",
            "Credit",
            "Debt",
            "Eating",
            "Emoney",
            "Entertainment",
            "Gifts",
            "Groceries",
            "Hitech",
            "Hobbies",
            "House",
            "Household",
            "Insurance",
            "Internet",
            "Investments",
            "Kids",
            "Medical",
            "Miscellaneous",
            "Pets",
            "Property",
            "Salary",
            "Savings",
            "Sport",
            "Transport",
            "Travelling",
            "Wardrobe"
        };

        /// <summary>
        /// These extra icons are only added to the map as self-mapped entries; IsGeneralIcon does
        /// not report them.
        /// </summary>
        private readonly string[] AdditionalIcons = new string[]
        {
            "Airplane",
            "At",
            "BandAid",
            "BarChart",
            "BeerGlass",
            "Bicycle",
            "Book",
            "Camera",
            "Cards",
            "City",
            "Coffee",
            "Controller",
            "Dice",
            "Display",
            "DramaMasks",
            "Dumbells",
            "Flower",
            "ForkAndKnife",
            "Fuel",
            "Globe",
            "GradHat",
            "Grapes",
            "Guitar",
            "Hammer",
            "IPhone",
            "IPod",
            "Man",
            "Newspaper",
            "Note",
            "PaintRoller",
            "Phone",
            "PictureFrame",
            "PieChart",
            "Plant",
            "Poison",
            "Ramen",
            "RecordPlayer",
            "Reminder",
            "ShoppingBag",
            "ShoppingCart",
            "Spiderweb",
            "TShirt",
            "TV",
            "WineGlass",
            "Woman",
            "Wrench"
        };

        public void Init(string baseDescription)
        {
            _icons = FillDictioinary(baseDescription);

            var additionalIcons = new List<string>();

            additionalIcons.AddRange(GeneralIcons);
            additionalIcons.AddRange(AdditionalIcons);

            // Entries parsed from text take precedence. A built-in icon maps to itself only when
            // no text line used its name as a key, so a line such as Cash=Bank keeps Cash mapped
            // to Bank.
            foreach (var icon in additionalIcons)
            {
                if (!_icons.ContainsKey(icon))
                {
                    _icons.Add(icon, icon);
                }
            }
        }

        public bool IsGeneralIcon(string icon)
        {
            return GeneralIcons.Contains(icon);
        }

        public IEnumerable<string> GetIcons()
        {
            // Several names can point at the same icon, so Distinct lists each icon once.
            var distinctKeys = _icons.Values.Distinct().OrderBy(t => t).ToList();
            return distinctKeys;
        }

        public IEnumerable<string> GetIconNames()
        {
            var distinctKeys = _icons.Keys.Distinct().OrderBy(t => t).ToList();
            return distinctKeys;
        }

        public string TryGetIconNameForCategory(Category category)
        {
            // The category's Name is the key, and the dictionary's default comparer is
            // case-sensitive, so only an exact match to a text key or built-in name resolves.
            if (!_icons.ContainsKey(category.Name))
            {
                return String.Empty;
            }
            return _icons[category.Name];
        }

        public string TryGetIconByName(string iconName)
        {
            if (!_icons.ContainsKey(iconName))
            {
                return String.Empty;
            }
            return _icons[iconName];
        }

        private string GetIconDescription(string baseDescription)
        {
            var description = new StringBuilder();

            // The base text comes first, so if a key repeats, the additional-categories line is
            // parsed later and overwrites it.
            description.AppendLine(baseDescription);
            description.AppendLine(Text.Current.AdditionalCategories);

            return description.ToString();
        }

        private Dictionary<string, string> FillDictioinary(string baseDescription)
        {
            var baseDescData = GetIconDescription(baseDescription);
            // Splitting on both newline forms and removing empty entries means blank lines and
            // mixed line endings produce no entries.
            var splitArray = new[] { "\n", "\r\n", "\n\r", "\n" };
            var data = baseDescData.Split(splitArray, StringSplitOptions.RemoveEmptyEntries);

            var dict = new Dictionary<string, string>();

            foreach (string s in data)
            {
                // Each line splits at its first '=': the key is the part before it, and the value
                // is everything after, so a value may itself contain '='. A line with no '=' makes
                // Substring(0, -1) throw ArgumentOutOfRangeException.
                int sepIdx = s.IndexOf("=");
                var key = s.Substring(0, sepIdx);
                var value = s.Substring(sepIdx + 1);
                // The indexer assignment lets a later line with the same key overwrite an earlier
                // one instead of throwing.
                dict[key] = value;
            }

            return dict;
        }
    }
}
