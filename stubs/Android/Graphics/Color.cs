// Stand-in of the Android host (Mono.Android): Android.Graphics.Color, an ARGB value.
using System.Globalization;

namespace Android.Graphics;

public struct Color
{
    readonly uint _argb;

    public Color(int argb) { _argb = (uint)argb; }
    public Color(int r, int g, int b) : this(r, g, b, 255) { }
    public Color(int r, int g, int b, int a) { _argb = (uint)((a & 0xFF) << 24 | (r & 0xFF) << 16 | (g & 0xFF) << 8 | (b & 0xFF)); }

    public byte A => (byte)(_argb >> 24);
    public byte R => (byte)(_argb >> 16);
    public byte G => (byte)(_argb >> 8);
    public byte B => (byte)_argb;

    public static Color Black => new(unchecked((int)0xFF000000));
    public static Color White => new(unchecked((int)0xFFFFFFFF));
    public static Color Red => new(unchecked((int)0xFFFF0000));
    public static Color Transparent => new(0);

    public static Color Argb(int alpha, int red, int green, int blue) => new(red, green, blue, alpha);
    public static Color Rgb(int red, int green, int blue) => new(red, green, blue);

    // "#RRGGBB", "#AARRGGBB" (and the short "#RGB"/"#ARGB" resource forms), or a few color names.
    public static Color ParseColor(string colorString)
    {
        var s = colorString?.Trim() ?? throw new ArgumentException("Unknown color");
        if (s.StartsWith('#'))
        {
            var hex = s.Substring(1);
            // Accepts the three- and four-digit forms, which Android's Color.ParseColor rejects
            // with an exception.
            if (hex.Length is 3 or 4) hex = string.Concat(hex.Select(c => new string(c, 2)));
            if (hex.Length == 6) hex = "FF" + hex;
            if (hex.Length == 8 && uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var v)) return new Color((int)v);
        }
        // Only four names here; Android also knows others such as blue, gray and cyan.
        return s.ToLowerInvariant() switch
        {
            "black" => Black,
            "white" => White,
            "red" => Red,
            "transparent" => Transparent,
            _ => throw new ArgumentException("Unknown color"),
        };
    }

    public int ToArgb() => (int)_argb;

    public static implicit operator int(Color color) => (int)color._argb;

    public override string ToString() => "#" + _argb.ToString("X8");
}
