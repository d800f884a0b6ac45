/*
 * Pool of category uids that can be added, read back as a sequence and cleared.
 */
using System.Collections.Generic;

namespace Logic.Categories
{
    public interface IUpdatedCategoryPool
    {
        void Add(string uid);

        void Clear();

        IEnumerable<string> GetAll();
    }
}
