/*
 * Decodes image bytes into a bitmap scaled for a requested size, caches it by key, and sets it on
 * an ImageView on the UI thread. On a cache miss the bytes are decoded twice. The first pass reads
 * only the dimensions, and the second decodes pixels with a power-of-two sample size computed from
 * those dimensions.
 */
using System;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Widget;
using EvdeRen.Droid.Utils;

namespace Utils.BitmapProcessor
{
    public class BitmapByteArrayProcessor : IBitmapByteArrayProcessor
    {
        private readonly IBitmapCache cache;
        private readonly IAndroidUtils androidUtils;

        public BitmapByteArrayProcessor(IBitmapCache cache, IAndroidUtils androidUtils)
        {
            this.androidUtils = androidUtils;
            this.cache = cache;
        }

        /// <summary>
        /// Declared async void, so callers cannot await it or observe when the image has been set.
        /// </summary>
        public async void LoadBitmapToImageViewAsync(
            ImageView imageView,
            byte[] bmpArray,
            int reqWidth,
            int reqHeight,
            string cacheKey)
        {
            if (bmpArray == null)
            {
                return;
            }

            if (this.cache == null)
            {
                throw new NullReferenceException("BitmapByteArrayProcessor :: Cache = null");
            }

            Bitmap bitmapToDisplay = this.cache.Get(cacheKey);
            if (bitmapToDisplay == null)
            {
                BitmapFactory.Options options = await this.GetBitmapOptionsOfImage(bmpArray);
                Bitmap displayedBitMap = await this.LoadScaledDownBitmapForDisplayAsync(bmpArray, options, reqWidth, reqHeight);
                bitmapToDisplay = displayedBitMap;
            }

            // With a null view the decoded bitmap is neither cached nor displayed.
            if ((imageView != null) && (bitmapToDisplay != null))
            {
                this.cache.Put(cacheKey, bitmapToDisplay);
                // The view's context is resolved to its activity so that the bitmap is set on the
                // UI thread.
                this.androidUtils.GetActivity(imageView.Context)
                    .RunOnUiThread(() => imageView.SetImageBitmap(bitmapToDisplay));
            }
        }

        private async Task<BitmapFactory.Options> GetBitmapOptionsOfImage(byte[] bmpArray)
        {
            var options = new BitmapFactory.Options();
            // A bounds-only decode fills OutWidth and OutHeight without allocating pixels; the
            // returned bitmap is ignored.
            options.InJustDecodeBounds = true;

            await BitmapFactory.DecodeByteArrayAsync(bmpArray, 0, bmpArray.Length, options);
            return options;
        }

        private static int CalculateInSampleSize(BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            // Raw height and width of image
            float height = options.OutHeight;
            float width = options.OutWidth;
            double inSampleSize = 1D;

            // Images no larger than the requested size in both dimensions keep a sample size of 1,
            // which means full resolution.
            if (height > reqHeight || width > reqWidth)
            {
                int halfHeight = (int)(height / 2);
                int halfWidth = (int)(width / 2);

                // Calculate the largest inSampleSize value that is a power of 2 and keeps both
                // height and width larger than the requested height and width.
                while ((halfHeight / inSampleSize) > reqHeight && (halfWidth / inSampleSize) > reqWidth)
                {
                    // Example: a 2000x1500 image requested at 400x300 has halves 1000 and 750. The
                    // factor rises to 2, then to 4, and stops because 750 / 4 = 187.5 is not above
                    // 300. The image therefore decodes at 500x375.
                    inSampleSize *= 2;
                }
            }

            return (int)inSampleSize;
        }

        private async Task<Bitmap> LoadScaledDownBitmapForDisplayAsync(
            byte[] bmpArray,
            BitmapFactory.Options options,
            int reqWidth,
            int reqHeight)
        {
            // Calculate inSampleSize
            options.InSampleSize = CalculateInSampleSize(options, reqWidth, reqHeight);
            // The options object from the bounds pass is reused, so bounds-only mode must be
            // turned off here or no pixels would be decoded.
            options.InJustDecodeBounds = false;
            Bitmap bitmapBmp = await BitmapFactory.DecodeByteArrayAsync(bmpArray, 0, bmpArray.Length, options);

            return bitmapBmp;
        }
    }
}
