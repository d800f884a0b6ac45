// Stand-in of the Android host (Mono.Android): the small Java.Lang types the code calls.
namespace Java.Lang;

public interface ICloneable
{
}

public interface IRunnable
{
    void Run();
}

public class Exception : System.Exception
{
    public Exception() { }
    public Exception(string message) : base(message) { }
}

public sealed class Class : Object
{
    Class(Type type) { Type = type; }

    internal Type Type { get; }
    public string Name => Type.FullName;

    public static Class FromType(Type type) => new Class(type);
}

public sealed class JavaSystem : Object
{
    public static long CurrentTimeMillis() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
}

public class Runtime : Object
{
    static readonly Runtime _runtime = new();

    public static Runtime GetRuntime() => _runtime;

    /// <summary>
    /// Fixed at 256 MiB, unlike Java, which reports the heap limit.
    /// </summary>
    public long MaxMemory() => 256L * 1024 * 1024;
}
