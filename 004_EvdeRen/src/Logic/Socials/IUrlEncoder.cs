/*
 * Contract for URL-encoding a string with a text encoding chosen by the caller.
 */
using System.Text;

namespace Logic.Socials
{
    public interface IUrlEncoder
    {
        string Encode(string s, Encoding e);
    }
}
