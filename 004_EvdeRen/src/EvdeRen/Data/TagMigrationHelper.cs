using System;
using System.Security.Cryptography;
using System.Text;

namespace EvdeRen.Data
{
    public static class TagMigrationHelper
    {
        // Uid of a migrated tag: the same for one user's tag name on every device, so synced copies meet.
        public static string FixTagName(string name, string userId)
        {
            var key = (userId ?? string.Empty).Trim().ToLowerInvariant() + "/" + (name ?? string.Empty).Trim().ToLowerInvariant();
            return new Guid(MD5.HashData(Encoding.UTF8.GetBytes(key))).ToString();
        }
    }
}
