using Java.Lang;
using Object = Java.Lang.Object;

namespace EvdeRen.Droid
{
    /// <summary>
    /// Wraps a managed object so it can be passed where a Java object is required.
    /// </summary>
    public class JavaHolder : Object
    {
        /// <summary>
        /// The wrapper keeps this reference for as long as the Java object lives.
        /// </summary>
        public readonly object Instance;
        public JavaHolder(object instance)
        {
            Instance = instance;
        }
    }
}
