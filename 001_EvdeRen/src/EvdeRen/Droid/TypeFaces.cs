/*
 * Caches typefaces loaded from app assets in a static dictionary keyed by asset path, so each
 * asset is read once. A failed load returns null and is not cached, so a later call tries again.
 */
using Android.Content;
using Android.Graphics;
using System.Collections.Generic;
using System;

namespace EvdeRen.Droid
{
    public static class TypeFaces
    {
        private static Dictionary<string, Typeface> cache = new Dictionary<string, Typeface>();

        public static Typeface GetTypeFace(Context context, string assetPath)
        {
            Typeface tmp;
            if (!cache.ContainsKey(assetPath))
            {
                try
                {
                    // The context is used only on this first load; later calls for the same path
                    // return the cached instance.
                    Typeface t = Typeface.CreateFromAsset(context.Assets, assetPath);
                    cache.Add(assetPath, t);
                }
                catch (Exception ex)
                {
                    return null;
                }
            }
            cache.TryGetValue(assetPath, out tmp);
            return tmp;
        }
    }
}
