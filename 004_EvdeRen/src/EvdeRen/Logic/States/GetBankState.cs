/*
 * Carries the completion callback of a get-bank request as call state.
 */
using EvdeRen.Logic.Sms.Protocol;

namespace EvdeRen.Logic.States
{
    public class GetBankState
    {
        public GetBankCompletedDelegate Callback { get; set; }
    }
}
