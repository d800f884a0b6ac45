// Stand-in of the Android host (Mono.Android): SmsMessage read from the stand-in's PDUs. A stand-in PDU is the sender's
// address and one part of the text in UTF-8, split by a zero byte; a long text travels in parts of 67 characters, as
// a multi-part SMS does.
using System.Text;

namespace Android.Telephony;

public sealed class SmsMessage : Java.Lang.Object
{
    const int PartLength = 67;

    SmsMessage(string address, string body) { OriginatingAddress = address; MessageBody = body; }

    public string MessageBody { get; }
    public string OriginatingAddress { get; }

    public static SmsMessage CreateFromPdu(byte[] pdu)
    {
        var split = Array.IndexOf(pdu, (byte)0);
        if (split < 0) return null;
        return new SmsMessage(Encoding.UTF8.GetString(pdu, 0, split), Encoding.UTF8.GetString(pdu, split + 1, pdu.Length - split - 1));
    }

    internal static byte[][] ToPdus(string sender, string text)
    {
        text ??= "";
        var parts = text.Length <= 70
            ? new[] { text }
            : Enumerable.Range(0, (text.Length + PartLength - 1) / PartLength)
                .Select(i => text.Substring(i * PartLength, Math.Min(PartLength, text.Length - i * PartLength))).ToArray();
        var address = Encoding.UTF8.GetBytes(sender ?? "");
        return parts.Select(p => address.Append((byte)0).Concat(Encoding.UTF8.GetBytes(p)).ToArray()).ToArray();
    }
}
