// Stand-in of the Android host (Mono.Android): Android.Runtime attributes, IJavaObject and handle ownership.
namespace Android.Runtime;

public interface IJavaObject : IDisposable
{
    IntPtr Handle { get; }
}

public enum JniHandleOwnership
{
    DoNotTransfer = 0,
    TransferLocalRef = 1,
    TransferGlobalRef = 2,
}

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
public sealed class RegisterAttribute : Attribute
{
    public RegisterAttribute(string name) { Name = name; }
    public RegisterAttribute(string name, string signature, string connector) : this(name) { Signature = signature; Connector = connector; }

    public string Name { get; }
    public string Signature { get; }
    public string Connector { get; }
    public bool DoNotGenerateAcw { get; set; }
}

[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property | AttributeTargets.Field)]
public sealed class GeneratedEnumAttribute : Attribute
{
}

public struct JValue
{
    public JValue(IntPtr value) { Value = value; }
    public JValue(int value) { Value = new IntPtr(value); }
    public JValue(bool value) { Value = new IntPtr(value ? 1 : 0); }

    public IntPtr Value { get; }
}

public static class JNINativeWrapper
{
    /// <summary>
    /// Returns the delegate unwrapped, whereas Mono.Android wraps it so that exceptions go through
    /// its unhandled-exception handling.
    /// </summary>
    public static Delegate CreateDelegate(Delegate dlg) => dlg ?? throw new ArgumentNullException(nameof(dlg));
}
