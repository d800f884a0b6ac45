/*
 * Carries the completion callback of a send-SMS request as call state.
 */
using EvdeRen.Logic.Sms.Protocol;

namespace EvdeRen.Logic.States
{
    public class SendSmsState
    {
        public SendSmsMetaInfoDelegate Callback { get; set; }
    }
}
