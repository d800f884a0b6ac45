// Stand-in of the Android host (Mono.Android): Java.IO.File (a path) and ISerializable.
namespace Java.IO;

public interface ISerializable
{
}

public class File : Java.Lang.Object, ISerializable
{
    public File(string path) { AbsolutePath = path; }

    public string AbsolutePath { get; }

    public override string ToString() => AbsolutePath;
}
