/*
 * Four named modes, numbered 0 to 3, for describing an amount.
 */
namespace EvdeRen.Logic
{
	public enum AmountDescriptionMode
	{
		AmountOnly = 0,
		LimitAmountOnly = 1,
		Cash = 2,
		Remaining = 3
	}
}
