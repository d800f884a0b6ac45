/*
 * Contract for splitting an authentication response into string key-value pairs using a
 * caller-supplied separator.
 */
using System.Collections.Generic;

namespace Logic.Socials
{
    public interface IAuthenticationResponeParser
    {
        Dictionary<string, string> GetParameters(string response, string splitSymbol);
    }
}
