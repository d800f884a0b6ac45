/*
 * Carries one request's completion callback through the service client's user state.
 */
using Logic.Promo.Protocol;

namespace Logic.Promo.States
{
	public class ApplyWebGiftState
	{
		public ApplyWebGiftCompletedDelegate Callback{ get; set; }
	}
}
