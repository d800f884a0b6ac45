// Stand-in of the Android host (Mono.Android): ICursor, and a cursor over rows held in memory.
namespace Android.Database;

public interface ICursor : IDisposable
{
    int Count { get; }
    int GetColumnIndex(string columnName);
    string GetString(int columnIndex);
    bool MoveToFirst();
    bool MoveToNext();
}

internal sealed class ListCursor : Java.Lang.Object, ICursor
{
    readonly string[] _columns;
    readonly List<string[]> _rows;
    int _position = -1;

    public ListCursor(string[] columns, List<string[]> rows) { _columns = columns; _rows = rows; }

    public int Count => _rows.Count;
    public int GetColumnIndex(string columnName) => Array.IndexOf(_columns, columnName);
    public string GetString(int columnIndex) => _rows[_position][columnIndex];
    public bool MoveToFirst() { _position = 0; return _rows.Count > 0; }
    /// <summary>
    /// Past the end, the position keeps rising in this stub; Android stops it at Count.
    /// </summary>
    public bool MoveToNext() { _position++; return _position < _rows.Count; }
}
