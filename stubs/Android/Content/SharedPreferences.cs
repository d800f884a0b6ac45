// Stand-in of the Android host (Mono.Android): ISharedPreferences, a working store kept as an XML file in the data folder
// (shared_prefs/<name>.xml, the same layout a phone uses).
using System.Globalization;
using System.Xml.Linq;

namespace Android.Content;

public interface ISharedPreferences
{
    ISharedPreferencesEditor Edit();
    bool GetBoolean(string key, bool defValue);
    int GetInt(string key, int defValue);
    long GetLong(string key, long defValue);
    string GetString(string key, string defValue);
}

public interface ISharedPreferencesEditor
{
    bool Commit();
    ISharedPreferencesEditor PutBoolean(string key, bool value);
    ISharedPreferencesEditor PutInt(string key, int value);
    ISharedPreferencesEditor PutLong(string key, long value);
    ISharedPreferencesEditor PutString(string key, string value);
}

internal sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
{
    readonly string _file;
    readonly Dictionary<string, object> _values;

    public SharedPreferences(string file)
    {
        _file = file;
        _values = Load(file);
    }

    public ISharedPreferencesEditor Edit() => new Editor(this);

    public bool GetBoolean(string key, bool defValue) => Get(key, defValue);
    public int GetInt(string key, int defValue) => Get(key, defValue);
    public long GetLong(string key, long defValue) => Get(key, defValue);
    public string GetString(string key, string defValue) => Get(key, defValue);

    T Get<T>(string key, T defValue)
    {
        lock (_values)
        {
            if (!_values.TryGetValue(key, out var value)) return defValue;
            // In this stub, a stored value of another type throws System.InvalidCastException; on
            // Android this is a Java ClassCastException.
            return value is T t ? t : throw new InvalidCastException($"{key}: {value?.GetType().Name} cannot be cast to {typeof(T).Name}");
        }
    }

    static Dictionary<string, object> Load(string file)
    {
        var values = new Dictionary<string, object>();
        if (!File.Exists(file)) return values;
        foreach (var e in XDocument.Load(file).Root.Elements())
        {
            var name = (string)e.Attribute("name");
            var v = (string)e.Attribute("value");
            // A float or string-set entry is read here as the element's text (empty for a float);
            // Android reads a float or a set of strings.
            values[name] = e.Name.LocalName switch
            {
                "boolean" => bool.Parse(v),
                "int" => int.Parse(v, CultureInfo.InvariantCulture),
                "long" => long.Parse(v, CultureInfo.InvariantCulture),
                _ => e.Value,
            };
        }
        return values;
    }

    bool Save()
    {
        // one writer at a time, with the latest values (commits come from several threads)
        lock (_values)
        {
            var root = new XElement("map", _values.OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => p.Value switch
            {
                bool b => new XElement("boolean", new XAttribute("name", p.Key), new XAttribute("value", b ? "true" : "false")),
                int i => new XElement("int", new XAttribute("name", p.Key), new XAttribute("value", i.ToString(CultureInfo.InvariantCulture))),
                long l => new XElement("long", new XAttribute("name", p.Key), new XAttribute("value", l.ToString(CultureInfo.InvariantCulture))),
                _ => new XElement("string", new XAttribute("name", p.Key), (string)p.Value),
            }));
            Directory.CreateDirectory(Path.GetDirectoryName(_file));
            var temp = _file + ".tmp";
            new XDocument(root).Save(temp);
            File.Move(temp, _file, true);
        }
        return true;
    }

    sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
    {
        readonly SharedPreferences _prefs;
        readonly Dictionary<string, object> _changes = new();

        public Editor(SharedPreferences prefs) { _prefs = prefs; }

        public ISharedPreferencesEditor PutBoolean(string key, bool value) { _changes[key] = value; return this; }
        public ISharedPreferencesEditor PutInt(string key, int value) { _changes[key] = value; return this; }
        public ISharedPreferencesEditor PutLong(string key, long value) { _changes[key] = value; return this; }
        public ISharedPreferencesEditor PutString(string key, string value) { _changes[key] = value; return this; }

        public bool Commit()
        {
            lock (_prefs._values)
                foreach (var change in _changes)
                {
                    if (change.Value == null) _prefs._values.Remove(change.Key);
                    else _prefs._values[change.Key] = change.Value;
                }
            // In this stub, a failed write throws instead of returning false as Android's commit
            // does.
            return _prefs.Save();
        }
    }
}
