/*
 * Exposes stored SMS records through a repository and forwards them to the server through the SMS
 * protocol. Null records are ignored on add and update, and lookups by uid tolerate a missing
 * record. Declining a message reports it to the server before removing it locally.
 */
using System.Collections.Generic;
using System.Linq;
using EvdeRen.Data.Sms;
using EvdeRen.Logic.Sms.Protocol;
using Evderen.Services.CommonLogic.Sms.Parser;
using Proto;

namespace EvdeRen.Logic.Sms
{
    public class SmsService : ISmsService
    {
		private const string Tag = "SmsService";
		
		private readonly ISmsMetaInfoRepository smsRepository;
        private readonly ISmsProtocol smsProtocol;

        public SmsService(ISmsMetaInfoRepository smsRepository, ISmsProtocol smsProtocol)
        {
            this.smsProtocol = smsProtocol;
            this.smsRepository = smsRepository;
        }

        public void Add(SmsMetaInfo smsMetaInfo)
        {
            if (smsMetaInfo == null)
            {
                return;
            }
			smsRepository.Insert(smsMetaInfo);
        }

	    public void Update(SmsMetaInfo smsMetaInfo)
	    {
			if (smsMetaInfo == null)
		    {
			    return;
		    }

		    smsRepository.Update(smsMetaInfo);
	    }

	    public SmsMetaInfo GetByUid(string uid)
		{
			return smsRepository.Get(uid);
		}

	    public IList<SmsMetaInfo> GetAll()
	    {
		    return smsRepository.GetAll();
	    }

        public void DeleteIfExists(string uid)
        {
	        var smsMetaInfo = smsRepository.Get(uid);

            if (smsMetaInfo != null)
            {
                smsRepository.Delete(smsMetaInfo);
            }
        }

	    public void Decline(string uid)
	    {
			var smsMetaInfo = smsRepository.Get(uid);

			if (smsMetaInfo != null)
			{
				smsMetaInfo.Status = SmsParsingStatus.Declined;
				// The declined status is set and sent first, then the local record is deleted; the
				// send carries no callback, so deletion does not wait on its outcome.
				SendSmsToServer(smsMetaInfo);
				smsRepository.Delete(smsMetaInfo);
			}
	    }

        public List<SmsMetaInfo> GetRecognizedSms()
        {
            return smsRepository.GetRecognizedSms().ToList();
        }

        public List<SmsMetaInfo> GetRecognizedSmsForAccount(string categoryUid)
        {
            return smsRepository.GetRecognizedSmsForAccount(categoryUid).ToList();
        }

        public bool Exists(string uid)
        {
			// An empty or null uid is answered without a repository call.
			if (string.IsNullOrEmpty(uid))
			{
				return false;
			}

			return smsRepository.Exists(uid);
        }

        public void SendSmsToServer(SmsMetaInfo smsMetaInfo)
        {
            // Wraps the single record in a one-item list and passes no callback, so the result of
            // the send is not reported back.
            var list = new List<SmsMetaInfo> { smsMetaInfo };
            smsProtocol.SendSmsMetaInfo(list, null);
        }

	    public bool IsSmsFeatureAvailable(string locale)
	    {
			// Available for every locale.
			return true;
	    }
    }
}
