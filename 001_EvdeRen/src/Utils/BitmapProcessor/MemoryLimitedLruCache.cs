/*
 * LRU cache that sizes each entry in KB, as the wrapped bitmap's byte count divided by 1024, read
 * through JNI from Bitmap.getByteCount. Values must be JavaObjectWrapper<Bitmap>, otherwise the
 * cast yields null and sizing throws.
 */
using System;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Java.Lang;

namespace Utils.BitmapProcessor
{
    public class MemoryLimitedLruCache : LruCache
    {
        public MemoryLimitedLruCache(int size) : base(size)
        {
        }

        protected override int SizeOf(Java.Lang.Object key, Java.Lang.Object value)
        {
            IntPtr bitmapClass = JNIEnv.FindClass("android/graphics/Bitmap");
            IntPtr bitmapMethodId = JNIEnv.GetMethodID(bitmapClass, "getByteCount", "()I");
            JNIEnv.DeleteGlobalRef(bitmapClass);

            return JNIEnv.CallIntMethod(((value as JavaObjectWrapper<Bitmap>).Value).Handle, bitmapMethodId) / 1024;
        }
    }
}
