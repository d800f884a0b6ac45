/*
 * Rebuilds objects through a supplied factory function and allocates typed arrays for the Android
 * parcel machinery; CreateFromParcel hands the Parcel straight to the stored delegate, and
 * NewArray returns an array of T with null slots.
 */
using System;
using Android.OS;

namespace EvdeRen.Droid
{
    public sealed class GenericParcelableCreator<T> : Java.Lang.Object, IParcelableCreator where T : Java.Lang.Object, new()
    {
        private readonly Func<Parcel, T> _createFunc;

        public GenericParcelableCreator(Func<Parcel, T> createFromParcelFunc)
        {
            _createFunc = createFromParcelFunc;
        }

        public Java.Lang.Object CreateFromParcel(Parcel source)
        {
            return _createFunc(source);
        }

        public Java.Lang.Object[] NewArray(int size)
        {
            return new T[size];
        }
    }
}
