/*
 * Declares the server calls for SMS data. Every method returns void and hands its result to a
 * dedicated delegate. Each of the four delegates declared here takes the matching Proto
 * completed-event arguments, fully qualified through global::Proto.
 */
using System.Collections.Generic;
using EvdeRen.Data.Sms;
using Proto;

namespace EvdeRen.Logic.Sms.Protocol
{
    public delegate void GetUpdatesCompletedDelegate(global::Proto.GetUpdatesCompletedEventArgs e);
    public delegate void SelectPatternsCompletedDelegate(global::Proto.SelectPatternsCompletedEventArgs e);
    public delegate void GetBankCompletedDelegate(global::Proto.GetBankCompletedEventArgs e);
    public delegate void SendSmsMetaInfoDelegate(global::Proto.SendSmsToServerCompletedEventArgs e);

    public interface ISmsProtocol
    {
        /// <summary>
        /// lastUpdateTimeStamp is a long, the same type as IPatternService.LastUpdateTimeStamp, and
        /// it is sent together with the bank ids to check.
        /// </summary>
        void CheckForUpdates(long lastUpdateTimeStamp, IEnumerable<string> bankids, GetUpdatesCompletedDelegate onGetUpdates);

        void SelectPatterns(string bankId, SelectPatternsCompletedDelegate onSelectPatterns);

        void GetBank(string phoneNumber, GetBankCompletedDelegate onGetBank);

        /// <summary>
        /// Sends a whole sequence of SmsMetaInfo in one call and reports back once through the
        /// delegate.
        /// </summary>
        void SendSmsMetaInfo(IEnumerable<SmsMetaInfo> smsMetaInfo, SendSmsMetaInfoDelegate onSendSmsMetaInfo);
    }
}
