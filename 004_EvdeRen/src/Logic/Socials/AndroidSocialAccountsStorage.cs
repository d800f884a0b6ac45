/*
 * Keeps at most one social account per service type. All accounts are read once from a single
 * settings entry holding JSON, and that entry is rewritten on every save. The public Save turns a
 * relative lifetime into an absolute expiry and passes the account to the private Save, which
 * replaces any entry of the same type before persisting. Get reads only the in-memory dictionary.
 */
using EvdeRen.Logic;
using EvdeRen.Logic.Serialization;
using System;
using System.Collections.Generic;

namespace Logic.Socials
{
	public class AndroidSocialAccountsStorage : ISocialAccountsStorage
	{
		private readonly ISettingsStorage _settingsStorage;
		private readonly IJsonSerializer _jsonSerializer;
		public const string SocialAccountStorageKey = "social_account_storage_key";
		private Dictionary<SocialServiceType, SocialAccount> _accounts;

		public AndroidSocialAccountsStorage(ISettingsStorage settingsStorage, IJsonSerializer jsonSerializer)
		{
			_jsonSerializer = jsonSerializer;
			_settingsStorage = settingsStorage;
			// Starts empty so Get works when nothing is stored or the stored JSON deserializes to
			// null; the first Save then overwrites the key.
			_accounts = new Dictionary<SocialServiceType, SocialAccount>();
			var accountsData = _settingsStorage.GetString(SocialAccountStorageKey);
			if (!string.IsNullOrEmpty(accountsData))
			{
				var accounts = _jsonSerializer.DeserializeObject<Dictionary<SocialServiceType, SocialAccount>>(accountsData);
				if (accounts != null)
				{
					_accounts = accounts;
				}
			}
		}

		public SocialAccount Get(SocialServiceType type)
		{
			Console.WriteLine("************ AndroidSocialAccountsStorage :: Get, type={0}", type);

			if (!_accounts.ContainsKey(type))
			{
				return null;
			}

			return _accounts[type];
		}

		public void Save(SocialServiceType type, string token, long expiresIn)
		{
			// ExpiredDate holds absolute UTC ticks: expiresIn 3600 saved at 12:00 UTC gives the
			// ticks of 13:00 UTC.
			var account = new SocialAccount
			{
				Token = token,
				Type = type,
				ExpiredDate = DateTime.UtcNow.AddSeconds(expiresIn).Ticks
			};

			Save(account);
		}

		private void Save(SocialAccount account)
		{
			// Removing first lets Add succeed for a type already stored, so a newer save replaces
			// the older account.
			if (_accounts.ContainsKey(account.Type))
			{
				_accounts.Remove(account.Type);
			}

			_accounts.Add(account.Type, account);

			// The whole dictionary is serialized each time, so the key always mirrors every
			// account in memory.
			_settingsStorage.SetString(SocialAccountStorageKey, _jsonSerializer.SerializeObject(_accounts));
		}
	}
}
