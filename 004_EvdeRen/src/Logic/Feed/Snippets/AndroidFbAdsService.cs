/*
 * Ads service whose methods only write a line to the console; GetLoadedAds returns a new empty
 * list each time, so no ad snippets reach the feed from here.
 */
using Android.Util;
using EvdeRen.Data.Feed;
using System;
using System.Collections.Generic;

namespace Logic.Feed.Snippets
{
	public class AndroidFbAdsService : IFbAdsService
	{
		private const string Tag = "AndroidFbAdsService";

		public void ReloadAllAds()
		{
			Console.WriteLine("ReloadAllAds");
		}

		public void ReloadInvalidAds()
		{
			Console.WriteLine("ReloadAllAds");
		}

		public IEnumerable<FeedSnippet> GetLoadedAds()
		{
			Console.WriteLine("ReloadAllAds");
			return new List<FeedSnippet>();
		}
	}
}
