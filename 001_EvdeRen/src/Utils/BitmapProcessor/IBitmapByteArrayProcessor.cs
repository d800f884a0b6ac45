/*
 * Contract that asynchronously loads a byte-array bitmap into an ImageView, with a requested size
 * and a cache key.
 */
namespace Utils.BitmapProcessor
{
    using Android.Widget;

    public interface IBitmapByteArrayProcessor
    {
        void LoadBitmapToImageViewAsync(ImageView imageView, byte[] bmpArray, int reqWidth, int reqHeight, string cacheKey);
    }
}
