/*
 * Declares storage of profile passwords under string keys, with save and delete reporting a bool
 * result and inactive profiles returned as strings.
 */
using System.Collections.Generic;

namespace EvdeRen.Logic.Authorization
{
    public interface IProfilesStorage
    {
        IEnumerable<string> GetInactiveProfiles();

        string GetPassword(string key);

        bool SaveProfile(string key, string password);

        bool DeleteProfile(string key);

        bool Exist(string key);
    }
}
