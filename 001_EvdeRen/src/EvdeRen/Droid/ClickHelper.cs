/*
 * Debounces taps by keeping, for each sender object, the time of its last recorded click in one
 * static map shared by the whole process.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;

using System;
using System.Collections.Generic;
using System.Linq;

namespace EvdeRen.Droid
{
    public static class ClickHelper
    {
        private static Dictionary<object, DateTime> lastClicks = new Dictionary<object, DateTime>();
        private static int clickLifetime = 60 * 1000; //1 minute

        /// <summary>
        /// Keeps only entries from the last minute. Until this runs, PreventSecondClick keeps
        /// blocking a sender no matter how long ago it was clicked.
        /// </summary>
        public static void Clear()
        {
            lastClicks = lastClicks
                .Where(arg => arg.Value.AddMilliseconds(clickLifetime) > DateTime.Now)
                .ToDictionary(arg => arg.Key, arg => arg.Value);
        }

        /// <summary>
        /// Returns true when this click comes less than durationBetweenClicks ms after the previous
        /// one, and records the new time either way. With the 500 ms default, clicks at 0, 300 and
        /// 900 ms give false, true, false, since 900 is 600 ms after 300.
        /// </summary>
        public static bool PreventFastDoubleClick(object sender, int durationBetweenClicks = 500)
        {
            if (lastClicks.ContainsKey(sender))
            {
                var prevClick = lastClicks[sender];
                var newClick = DateTime.Now;
                lastClicks[sender] = newClick;
                if ((newClick - prevClick).TotalMilliseconds < durationBetweenClicks)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            lastClicks.Add(sender, DateTime.Now);
            return false;
        }

        /// <summary>
        /// Blocks every click after the first while the sender has an entry; it shares its entries
        /// with PreventFastDoubleClick.
        /// </summary>
        public static bool PreventSecondClick(object sender)
        {
            if (lastClicks.ContainsKey(sender))
            {
                return true;
            }

            lastClicks.Add(sender, DateTime.Now);
            return false;
        }
    }
}
