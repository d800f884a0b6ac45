/*
 * Pairs an account category with a flag saying whether it is enabled.
 */
using EvdeRen.Data;

namespace EvdeRen.Droid
{
    public class AccountForFilter
    {
        public Category Account { get; set; }

        public bool Enabled { get; set; }
    }
}
