// Stand-in of the Android host (Mono.Android): JNIEnv over the stand-in's handle table. There is no Java VM here:
// handles name managed peers (arrays, strings, classes); calls into Java-only code answer nothing.
using Java.Lang;

namespace Android.Runtime;

public static class JNIEnv
{
    static readonly Dictionary<string, IntPtr> _classes = new();
    static readonly Dictionary<IntPtr, string> _classNames = new();
    static readonly Dictionary<string, IntPtr> _methods = new();

    /// <summary>
    /// Hands out a handle for any name, whereas Android throws for a class that does not exist.
    /// </summary>
    public static IntPtr FindClass(string classname)
    {
        lock (_classes)
        {
            if (!_classes.TryGetValue(classname, out var handle))
            {
                handle = Java.Lang.Object.NewHandle();
                _classes[classname] = handle;
                _classNames[handle] = classname;
            }
            return handle;
        }
    }

    public static IntPtr FindClass(string className, ref IntPtr cachedJniClassHandle)
    {
        if (cachedJniClassHandle == IntPtr.Zero) cachedJniClassHandle = FindClass(className);
        return cachedJniClassHandle;
    }

    /// <summary>
    /// Makes up an id for any name and signature, whereas Mono.Android throws NoSuchMethodError
    /// when the method is missing.
    /// </summary>
    public static IntPtr GetMethodID(IntPtr kls, string name, string signature)
    {
        lock (_methods)
        {
            var key = kls + ":" + name + signature;
            if (!_methods.TryGetValue(key, out var id)) _methods[key] = id = Java.Lang.Object.NewHandle();
            return id;
        }
    }

    public static IntPtr GetObjectClass(IntPtr jobject)
    {
        var peer = Java.Lang.Object.Peek(jobject);
        return peer == null ? IntPtr.Zero : FindClass(JavaName(peer.GetType()));
    }

    public static string GetClassNameFromInstance(IntPtr jobject)
    {
        var peer = Java.Lang.Object.Peek(jobject);
        return peer == null ? null : JavaName(peer.GetType());
    }

    static string JavaName(Type type) =>
        (type.GetCustomAttributes(typeof(RegisterAttribute), true).FirstOrDefault() as RegisterAttribute)?.Name ?? type.FullName;

    public static bool IsInstanceOf(IntPtr obj, IntPtr clazz)
    {
        var peer = Java.Lang.Object.Peek(obj);
        if (peer == null) return false;
        string name;
        lock (_classes) _classNames.TryGetValue(clazz, out name);
        if (name == null) return false;
        return peer.GetType().GetInterfaces().Append(peer.GetType())
            .Any(t => (t.GetCustomAttributes(typeof(RegisterAttribute), false).FirstOrDefault() as RegisterAttribute)?.Name == name);
    }

    /// <summary>
    /// Returns the same handle, whereas JNI creates a separate global reference. Deleting
    /// references does nothing here.
    /// </summary>
    public static IntPtr NewGlobalRef(IntPtr jobject) => jobject;

    public static void DeleteLocalRef(IntPtr jobject) { }

    public static void DeleteGlobalRef(IntPtr jobject) { }

    /// <summary>
    /// Only hands out a fresh handle, and neither overload runs any Java constructor.
    /// </summary>
    public static IntPtr StartCreateInstance(IntPtr jclass, IntPtr constructorId, params JValue[] constructorParameters) => Java.Lang.Object.NewHandle();

    public static IntPtr StartCreateInstance(Type type, string jniCtorSignature, params JValue[] constructorParameters) => Java.Lang.Object.NewHandle();

    public static void FinishCreateInstance(IntPtr instance, IntPtr jclass, IntPtr constructorId, params JValue[] constructorParameters) { }

    public static void FinishCreateInstance(IntPtr instance, string jniCtorSignature, params JValue[] constructorParameters) { }

    /// <summary>
    /// The Call methods invoke nothing and answer zero or nothing, whereas Android runs the Java
    /// method.
    /// </summary>
    public static IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod) => IntPtr.Zero;

    public static int CallIntMethod(IntPtr jobject, IntPtr jmethod) => 0;

    public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod) { }

    public static string GetString(IntPtr value, JniHandleOwnership transfer) => Java.Lang.Object.Peek(value)?.ToString();

    public static IntPtr NewArray(string[] array) => array == null ? IntPtr.Zero : new JavaArray(array).Handle;

    public static int GetArrayLength(IntPtr array_ptr) => ArrayOf(array_ptr).Length;

    public static T GetArrayItem<T>(IntPtr array_ptr, int index) => (T)Convert(ArrayOf(array_ptr).GetValue(index), typeof(T));

    public static T[] GetArray<T>(IntPtr array_ptr)
    {
        var source = ArrayOf(array_ptr);
        var result = new T[source.Length];
        for (int i = 0; i < result.Length; i++) result[i] = (T)Convert(source.GetValue(i), typeof(T));
        return result;
    }

    public static Array GetArray(IntPtr array_ptr, JniHandleOwnership transfer, Type element_type = null)
    {
        if (array_ptr == IntPtr.Zero) return null;
        var source = ArrayOf(array_ptr);
        if (element_type == null || element_type == typeof(Java.Lang.String)) return (Array)source.Clone();
        var result = Array.CreateInstance(element_type, source.Length);
        for (int i = 0; i < source.Length; i++) result.SetValue(Convert(source.GetValue(i), element_type), i);
        return result;
    }

    public static void CopyArray(IntPtr src, byte[] dest) => Array.Copy(ArrayOf(src), dest, Math.Min(dest.Length, ArrayOf(src).Length));

    static Array ArrayOf(IntPtr handle) =>
        (Java.Lang.Object.Peek(handle) as JavaArray)?.Items ?? throw new ArgumentException("Not a Java array handle.", nameof(handle));

    static object Convert(object item, Type target)
    {
        if (item == null || target.IsInstanceOfType(item)) return item;
        if (typeof(Java.Lang.Object).IsAssignableFrom(target))
            return item is Array a ? new JavaArray(a) : item is string s ? new Java.Lang.String(s) : new Boxed(item);
        if (item is JavaArray ja && target.IsArray) return ja.Items;
        return item;
    }
}

// A Java array (byte[], Object[] ...) as the stand-in hands it out through a handle, e.g. the "pdus" extra of an SMS broadcast.
public sealed class JavaArray : Java.Lang.Object
{
    public JavaArray(Array items) { Items = items; }

    public Array Items { get; }
}

public class InputStreamInvoker : Stream
{
    readonly Stream _inner;

    /// <summary>
    /// Reads the bytes behind a JavaArray handle, not a Java InputStream. Any other handle reads as
    /// empty.
    /// </summary>
    public InputStreamInvoker(IntPtr handle, JniHandleOwnership transfer)
    {
        var peer = Java.Lang.Object.Peek(handle) as JavaArray;
        _inner = new MemoryStream(peer?.Items as byte[] ?? Array.Empty<byte>(), false);
    }

    public override bool CanRead => true;
    public override bool CanSeek => false;
    public override bool CanWrite => false;
    public override long Length => _inner.Length;
    public override long Position { get => _inner.Position; set => throw new NotSupportedException(); }
    public override void Flush() { }
    public override int Read(byte[] buffer, int offset, int count) => _inner.Read(buffer, offset, count);
    public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
    public override void SetLength(long value) => throw new NotSupportedException();
    public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
}
