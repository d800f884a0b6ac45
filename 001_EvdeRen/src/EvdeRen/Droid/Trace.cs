/*
 * Thin wrappers over Log.Info. The two-argument overload passes its tag and text straight through;
 * the others use the "EvdeRen" tag, prefix the text with ">", and log "null" for null input. The
 * exception overload logs only the message.
 */
using Android.OS;
using Android.Util;
using System;

namespace EvdeRen.Droid
{
    public static class Trace
    {
        public static void Print(string tag, string text)
        {
            Log.Info(tag, text);
        }
        public static void Print(object text)
        {
            if (text == null)
            {
                Log.Info("EvdeRen", "null");
                return;
            }
            Log.Info("EvdeRen", ">" + text.ToString());
        }
        public static void Print(Exception exc)
        {
            if (exc == null)
            {
                Log.Info("EvdeRen", "null");
                return;
            }
            Log.Info("EvdeRen", ">" + exc.Message);
        }
    }
}
