/*
 * Turns the query-style tail of an authentication response into a dictionary of parameter names
 * and values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Logic.Socials
{
    public class AuthenticationResponeParser : IAuthenticationResponeParser
    {
        public Dictionary<string, string> GetParameters(string response, string splitSymbol)
        {
            // Drops everything up to and including the first splitSymbol; if it is absent, IndexOf
            // gives -1 and nothing is dropped. For "x#a=1&b=2" with "#", the result is a→1, b→2.
            return response.Remove(0, response.IndexOf(splitSymbol, StringComparison.Ordinal) + 1)
                .Split('&')
                .Select(x =>
                {
                    // A part without '=' makes parameter[1] throw, a repeated name makes
                    // ToDictionary throw, and text after a second '=' is dropped.
                    var parameter = x.Split('=');
                    return new KeyValuePair<string, string>(parameter[0], parameter[1]);
                }).ToDictionary(x => x.Key, x => x.Value);
        }
    }
}
