/*
 * Extension methods that call an Action with zero to four arguments only when the delegate is not
 * null, so callers can raise optional callbacks without their own null check.
 */
using System;

namespace EvdeRen.Logic
{
    public static class ActionExtension
    {
        /// <summary>
        /// A null delegate is skipped without error, but an exception thrown by a non-null delegate
        /// still reaches the caller.
        /// </summary>
        public static void SafeRaise(this Action action)
        {
            if (action != null)
                action();
        }

        public static void SafeRaise<T>(this Action<T> action, T arg)
        {
            if (action != null)
                action(arg);
        }

        public static void SafeRaise<T0, T1>(this Action<T0, T1> action, T0 arg0, T1 arg1)
        {
            if (action != null)
                action(arg0, arg1);
        }

        public static void SafeRaise<T0, T1, T2>(this Action<T0, T1, T2> action, T0 arg0, T1 arg1, T2 arg2)
        {
            if (action != null)
                action(arg0, arg1, arg2);
        }

        public static void SafeRaise<T0, T1, T2, T3>(this Action<T0, T1, T2, T3> action, T0 arg0, T1 arg1, T2 arg2, T3 arg3)
        {
            if (action != null)
                action(arg0, arg1, arg2, arg3);
        }
    }
}
