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
            IntPtr bitmapMethodId = JNIEnv.GetMethodID(JNIEnv.FindClass("android/graphics/Bitmap"), "getByteCount", "()I");

            return JNIEnv.CallIntMethod(((value as JavaObjectWrapper<Bitmap>).Value).Handle, bitmapMethodId) / 1024;
        }
    }
}
