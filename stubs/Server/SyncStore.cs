// Stand-in for the app's server: synchronization. Keeps each user's objects by uid with the server time they arrived,
// a newer client timestamp wins, and answers with what changed since the client's last sync.
using System;
using System.Collections.Generic;
using System.Linq;
using Proto;

namespace EvdeRen.Server
{
    public class SyncStore
    {
        private readonly Dictionary<Account, UserData> users = new Dictionary<Account, UserData>();
        private long clock;

        public SyncResult Sync(SyncRequest request, Account account)
        {
            if (account == null)
                return SyncResult.CreateBuilder().SetResult(Result.InvalidSessionKey).Build();
            if (!users.TryGetValue(account, out var data))
                users[account] = data = new UserData();

            var now = clock = Math.Max(clock + 1, DateTime.UtcNow.Ticks);
            var since = request.LastSyncTimestamp;
            var result = SyncResult.CreateBuilder().SetResult(Result.OK).SetLastSyncTimestamp(now)
                .AddRangeCategories(data.Categories.Merge(request.CategoriesList, since, now))
                .AddRangeTransactions(data.Transactions.Merge(request.TransactionsList, since, now))
                .AddRangeTagsNew(data.Tags.Merge(request.TagsNewList, since, now))
                .AddRangeRepeatings(data.Repeatings.Merge(request.RepeatingsList, since, now))
                .AddRangeCategoryTagBinding(data.Bindings.Merge(request.CategoryTagBindingList, since, now));

            if (request.HasSettings)
            {
                data.Settings = request.Settings;
                data.SettingsTime = now;
            }
            else if (data.Settings != null && data.SettingsTime > since)
            {
                result.SetSettings(data.Settings);
            }
            return result.Build();
        }

        private class UserData
        {
            public readonly Table<CategoryProto> Categories = new Table<CategoryProto>(x => x.UId, x => x.Timestamp);
            public readonly Table<TransactionProto> Transactions = new Table<TransactionProto>(x => x.UId, x => x.Timestamp);
            public readonly Table<TagNewProto> Tags = new Table<TagNewProto>(x => x.Uid, x => x.Timestamp);
            public readonly Table<RepeatingProto> Repeatings = new Table<RepeatingProto>(x => x.Id, x => x.Timestamp);
            public readonly Table<CategoryTagBindingProto> Bindings = new Table<CategoryTagBindingProto>(x => x.Uid, x => x.Timestamp);
            public SettingsProto Settings;
            public long SettingsTime;
        }

        private class Table<T>
        {
            private readonly Dictionary<string, (T Item, long ServerTime)> rows = new Dictionary<string, (T, long)>();
            private readonly Func<T, string> key;
            private readonly Func<T, long> timestamp;

            public Table(Func<T, string> key, Func<T, long> timestamp)
            {
                this.key = key;
                this.timestamp = timestamp;
            }

            public List<T> Merge(IEnumerable<T> incoming, long since, long now)
            {
                var accepted = new HashSet<string>();
                foreach (var item in incoming)
                {
                    var id = key(item);
                    if (string.IsNullOrEmpty(id) || rows.TryGetValue(id, out var stored) && timestamp(stored.Item) > timestamp(item))
                        continue;
                    rows[id] = (item, now);
                    accepted.Add(id);
                }
                return rows.Where(r => r.Value.ServerTime > since && !accepted.Contains(r.Key)).Select(r => r.Value.Item).ToList();
            }
        }
    }
}
