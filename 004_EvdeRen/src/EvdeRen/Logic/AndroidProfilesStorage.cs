/*
 * Meets the profile storage interface with fixed answers: no profile exists, none are inactive,
 * passwords are empty, and save and delete report success without storing anything.
 */
using System.Collections.Generic;

namespace EvdeRen.Logic
{
	public class AndroidProfilesStorage : Authorization.IProfilesStorage
	{
		public bool Exist(string key)
		{
			return false;
		}

		public IEnumerable<string> GetInactiveProfiles()
		{
			return new List<string>();
		}

		public string GetPassword(string key)
		{
			return "";
		}

		public bool SaveProfile(string key, string password)
		{
			return true;
		}

		public bool DeleteProfile(string key)
		{
			return true;
		}
	} 
}
