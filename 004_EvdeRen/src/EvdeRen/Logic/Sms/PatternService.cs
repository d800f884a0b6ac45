/*
 * Keeps local SMS parsing patterns in a repository and syncs them with a server. CheckUpdates
 * sends the saved last-update timestamp and bank ids through the protocol. OnGetUpdates then
 * applies each returned pattern as an insert, update or delete and stores the response timestamp,
 * so the next check starts from it. The timestamp lives in settings storage under a fixed key, so
 * it outlives a single service instance.
 */
using System.Collections.Generic;
using EvdeRen.Data.Sms;
using EvdeRen.Logic.Sms.Protocol;
using Evderen.Services.CommonLogic.Sms.Parser;

namespace EvdeRen.Logic.Sms
{
	public class PatternService : IPatternService
	{
		private const string LastUpdateTimeStampKey = "SmsProtocolLastUpdateTimeStamp";
		private readonly IPatternRepository repository;
		private readonly ISmsProtocol smsProtocol;
		private readonly ISettingsStorage settingsStorage;
		private readonly ISmsProtocolConverter smsProtocolConverter;

		public long LastUpdateTimeStamp
		{
			get
			{
				return settingsStorage.GetLong(LastUpdateTimeStampKey);
			}
			set
			{
				settingsStorage.SetLong(LastUpdateTimeStampKey, value);
			}
		}

		public PatternService(IPatternRepository repository, ISmsProtocol smsProtocol, ISettingsStorage settingsStorage, ISmsProtocolConverter smsProtocolConverter)
		{
			this.repository = repository;
			this.smsProtocol = smsProtocol;
			this.settingsStorage = settingsStorage;
			this.smsProtocolConverter = smsProtocolConverter;
		}

		public void Insert(Pattern pattern)
		{
			repository.Insert(pattern);
		}

		public void Update(Pattern pattern)
		{
			repository.Update(pattern);
		}

		public void Delete(Pattern pattern)
		{
			repository.Delete(pattern);
		}

		public Pattern GetByUid(string uid)
		{
			return repository.Get(uid);
		}

		public bool Exists(Pattern pattern)
		{
			// A null pattern counts as not existing, without a repository call.
			return pattern != null && repository.Exists(pattern.Uid);
		}

		public IEnumerable<Pattern> SelectByBank(string bankUid)
		{
			return repository.SelectByBank(bankUid);
		}

		public IEnumerable<Pattern> SelectByBankWithPurpose(string bankUid, PatternPurpose purpose)
		{
			return repository.SelectByBankWithPurpose(bankUid, purpose);
		}

	    public IEnumerable<Pattern> SelectAll()
	    {
		    return repository.GetAll();
	    }

		public void CheckUpdates(IEnumerable<string> bankIds)
		{
			smsProtocol.CheckForUpdates(LastUpdateTimeStamp, bankIds, OnGetUpdates);
		}

		private void OnGetUpdates(Proto.GetUpdatesCompletedEventArgs eventArgs)
		{
			// On a missing response or a non-success result nothing is applied and the timestamp
			// stays unchanged, so the next check sends the same timestamp again.
			if (!eventArgs.HasResponse || eventArgs.Response.Result != Proto.CommandResultProto.SUCCESS)
			{
				return;
			}

			foreach (var patternFromServer in eventArgs.Response.PatternsList)
			{
				var patternFromDb = GetByUid(patternFromServer.Id);

				// A pattern not stored locally and not marked deleted is inserted as new.
				if (patternFromDb == null && !patternFromServer.Deleted)
				{
					Insert(smsProtocolConverter.FromPatternProto(patternFromServer));
					continue;
				}

				if (patternFromServer.Deleted)
				{
					Delete(patternFromDb);
				}
				else
				{
					// Known patterns are replaced by the server's version, converted from the
					// proto.
					Update(smsProtocolConverter.FromPatternProto(patternFromServer));
				}
			}

			LastUpdateTimeStamp = eventArgs.Response.Timestamp;
		}
	}
}
