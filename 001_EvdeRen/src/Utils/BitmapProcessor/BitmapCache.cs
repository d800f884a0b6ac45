/*
 * Keeps decoded bitmaps in an LRU cache keyed by string, each wrapped as a Java object. The limit
 * is an eighth of the runtime's max memory in KB, so 256 MB gives 32768. Put ignores null bitmaps
 * and keys already present.
 */
using Android.Graphics;
using Android.Util;
using Java.Lang;
using Utils;

namespace Utils.BitmapProcessor
{
    public class BitmapCache : IBitmapCache
    {
        private LruCache cache;

        public BitmapCache()
        {
            int cacheSize = (int)(Runtime.GetRuntime().MaxMemory() / 1024) / 8;
            this.cache = new MemoryLimitedLruCache(cacheSize);
        }

        public void Put(string key, Bitmap bmp)
        {
            if (this.cache.Get(key) == null && bmp != null)
            {
                this.cache.Put(key, new JavaObjectWrapper<Bitmap>(bmp));
            }
        }

        public Bitmap Get(string key)
        {
            var obj = this.cache.Get(key);
            if (obj != null)
            {
                return ((JavaObjectWrapper<Bitmap>)obj).Value;
            }
            return null;
        }
    }
}
