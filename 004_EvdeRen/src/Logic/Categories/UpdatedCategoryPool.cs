/*
 * Collects the uids of updated categories through SafeAdd until Clear; GetAll returns the live
 * list, so it reflects later Add and Clear calls.
 */
using System;
using System.Collections.Generic;
using Logic.Extensions;

namespace Logic.Categories
{
	public class UpdatedCategoryPool : IUpdatedCategoryPool
	{
        private List<String> updatedCategories;

		public UpdatedCategoryPool ()
		{
	
			updatedCategories = new List<String> ();
		}

		public void Add(string uid)
		{
			updatedCategories.SafeAdd (uid);
		}

		public void Clear()
		{
			updatedCategories.Clear ();
		}

		public IEnumerable<string> GetAll()
		{
			return updatedCategories;
		}
	}
}
