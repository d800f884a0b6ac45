/*
 * Reads the device SMS inbox through a content resolver and groups the messages by sender address.
 * SelectSmsGroups queries the inbox and has SelectDataFromCursor build the groups in cursor order.
 * It then sorts each group newest first and records that newest date. SelectSmsForAddress repeats
 * the full read and returns one group's messages.
 */
using Android.Content;
using Android.Net;
using System.Collections.Generic;
using System;
using Android.Database;
using System.Linq;
using Java.Util;

namespace EvdeRen.Droid.Sms
{
    public static class SmsListProvider
    {
        
        public static List<SmsGroup> SelectSmsGroups(ContentResolver contentResovler)
        {
            var inboxURI = Android.Net.Uri.Parse("content://sms/inbox");
            List<SmsGroup> smsGroupList;
            using (var cursor = contentResovler.Query(inboxURI, new[] {  "_id", "address", "body", "date"}, null, null, null))
            {
                smsGroupList = SelectDataFromCursor(cursor);
            }
            
            // Every group was created holding at least one message, so index 0 below always
            // exists.
            foreach (var group in smsGroupList)
            {
                var currentGroup = group;
                // Sorting by descending date puts the newest message at index 0.
                currentGroup.SmsList = currentGroup.SmsList.OrderByDescending(arg => arg.Date).ToList();
                group.LastSmsDate = currentGroup.SmsList[0].Date;
            }

            return smsGroupList;
        }

        public static List<SmsContainer> SelectSmsForAddress(ContentResolver contentResovler, string address)
        {
			var smsGroupList = SelectSmsGroups(contentResovler);

			// The address must match exactly as stored by the inbox, and an address with no
			// messages yields a fresh empty list.
			var index = smsGroupList.FindIndex(smsGroup => { 
				return smsGroup.Address == address; 
			});
			
			if (index != -1)
			{
				return smsGroupList[index].SmsList;
            }
            
			return new List<SmsContainer>();
		}

		private static List<SmsGroup> SelectDataFromCursor(ICursor cursor)
		{
			var smsList = new List<SmsGroup>();

			// The count is read once, and the loop advances by exactly that many rows. An empty
			// cursor fails MoveToFirst and returns an empty list.
			var cursorCount = cursor.Count;

			var addressColumnIndex = cursor.GetColumnIndex("address");
			var bodyColumnIndex = cursor.GetColumnIndex("body");
            var dateColumnIndex = cursor.GetColumnIndex("date");

			if (cursor.MoveToFirst())
			{
				for (int i = 0; i < cursorCount; i++)
				{
					var address = cursor.GetString(addressColumnIndex);
                    var body = cursor.GetString(bodyColumnIndex);
                    var date = cursor.GetString(dateColumnIndex);
                                        
                    var cont = SmsContainer.Create(@body, date);

                    // Each row searches the groups built so far. A new address creates a group,
                    // and a known one appends to it in cursor order.
                    var index = smsList.FindIndex(smsGroup => { 
						return smsGroup.Address == address; 
					});
					
					if (index == -1)
					{
						var group = new SmsGroup { Address = address, SmsList = new List<SmsContainer> { cont } };
						smsList.Add(group);
					}
					else
					{						
						smsList[index].SmsList.Add(cont);
					}
					
					cursor.MoveToNext();
				}
			}

			return smsList;
		}
    }
    
    public class SmsGroup
	{
		public string Address { get; set; }
        public long LastSmsDate { get; set; }
		public List<SmsContainer> SmsList { get; set; }
	}

	public class SmsContainer
	{
		public string Body { get; set; }
        
        /// <summary>
        /// The adapter converts this value as Java epoch milliseconds.
        /// </summary>
        public long Date { get; set; }
        

		public static SmsContainer Create(string body, string date)
		{
			// A date that is not a whole number makes long.Parse throw, which aborts the whole
			// inbox read.
			return new SmsContainer { Body = body, Date = long.Parse(date) };
		}
	}
}
