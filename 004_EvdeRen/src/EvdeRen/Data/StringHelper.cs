/*
 * Doubles each double quote in a string, so a"b becomes a""b; null and empty are returned
 * unchanged.
 */
namespace EvdeRen.Data
{
    public static class StringHelper
    {
        public static string EscapeDoubleQuotes(string s)
        {
            return string.IsNullOrEmpty(s) ? s : s.Replace("\"", "\"\"");
        }
    }
}
