// Stand-in of the Android host (Mono.Android): Java.Interop.TypeManager (Java-to-managed type lookups) and [ExportField].
namespace Java.Interop;

public static class TypeManager
{
    static readonly List<(string Package, Converter<string, Type> Lookup)> _packages = new();

    public static void RegisterPackages(string[] packages, Converter<string, Type>[] lookups)
    {
        lock (_packages)
            for (int i = 0; i < packages.Length; i++) _packages.Add((packages[i], lookups[i]));
    }

    /// <summary>
    /// Unlike Mono.Android, the registered lookups are only stored; nothing in this stub consults
    /// them.
    /// </summary>
    public static string LookupTypeMapping(string[] mappings, string javaType)
    {
        var prefix = javaType + ":";
        return mappings.FirstOrDefault(m => m.StartsWith(prefix, StringComparison.Ordinal))?.Substring(prefix.Length).Replace('/', '+');
    }
}

[AttributeUsage(AttributeTargets.Method)]
public sealed class ExportFieldAttribute : Attribute
{
    public ExportFieldAttribute(string name) { Name = name; }

    public string Name { get; }
}
