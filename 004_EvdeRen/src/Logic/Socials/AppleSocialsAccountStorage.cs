/*
 * Keeps at most one social account per service type in a dictionary held only in memory, so
 * accounts last only as long as this instance. Save builds the account with an absolute UTC expiry
 * and replaces any earlier entry of that type; Get returns null for an unknown type.
 */
using System;
using System.Collections.Generic;

namespace Logic.Socials
{
    public class AppleSocialsAccountStorage : ISocialAccountsStorage
    {
        private readonly Dictionary<SocialServiceType, SocialAccount> _accounts = new Dictionary<SocialServiceType, SocialAccount>();
        public SocialAccount Get(SocialServiceType type)
        {
            if (!_accounts.ContainsKey(type))
            {
                return null;
            }

            return _accounts[type];
        }

        public void Save(SocialServiceType type, string token, long expiresIn)
        {
            // expiresIn is seconds from now, stored as the UTC ticks of the moment it ends.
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
            // Removing first lets Add succeed when the type is already stored.
            if (_accounts.ContainsKey(account.Type))
            {
                _accounts.Remove(account.Type);
            }

            _accounts.Add(account.Type, account);
        }
    }
}
