/*
 * Wraps any value in a JavaHolder for APIs that take Java objects. Null references become a Java
 * null, while value types are always boxed and wrapped.
 */
using Java.Lang;
using Object = Java.Lang.Object;

namespace EvdeRen.Droid
{
    public static class ObjectExtensions
    {
        public static Object ToJavaObject<TObject>(this TObject value)
        {
            return !ReferenceEquals(value, default(TObject)) || typeof(TObject).IsValueType
                ? new JavaHolder((object)value)
                : (Object)null;
        }
    }
}
