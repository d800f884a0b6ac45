namespace EvdeRen.Logic
{
	public enum AmountDescriptionMode
	{
		AmountOnly = 0,
		LimitAmountOnly = 1
	}
}
