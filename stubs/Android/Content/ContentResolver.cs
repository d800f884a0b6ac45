// Stand-in of the Android host (Mono.Android): ContentResolver answering content://sms/inbox from the stand-in's SMS inbox.
using Android.Database;
using Android.Host;

namespace Android.Content;

public sealed class ContentResolver : Java.Lang.Object
{
    internal static readonly ContentResolver Instance = new();

    ContentResolver() { }

    /// <summary>
    /// Selection, selectionArgs and sortOrder are ignored in this stub, and rows always come newest
    /// first; Android's SMS provider applies all three.
    /// </summary>
    public ICursor Query(Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
    {
        var text = uri?.ToString();
        if (text != "content://sms/inbox" && text != "content://sms") return null;
        var columns = projection ?? new[] { "_id", "address", "body", "date" };
        var rows = Device.SmsInbox.OrderByDescending(s => s.Date)
            .Select(s => columns.Select(c => c switch
            {
                "_id" => s.Id.ToString(),
                "address" => s.Address,
                "body" => s.Body,
                "date" => s.Date.ToString(),
                "type" => "1",
                _ => null,
            }).ToArray())
            .ToList();
        return new ListCursor(columns, rows);
    }
}
