/*
 * Bitmap cache contract with Put and Get by string key.
 */
namespace Utils.BitmapProcessor
{
    using Android.Graphics;

    public interface IBitmapCache
    {
        void Put(string key, Bitmap bmp);

        Bitmap Get(string key);
    }
}
