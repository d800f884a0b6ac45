/*
 * Accepts a selection only if it contains a non-digit followed by digits. For example, "*1234"
 * passes and "1234" fails.
 */
using System.Text.RegularExpressions;

namespace EvdeRen.Droid.Sms
{
	public static class CardNumberValidator
	{
		private const string cardNumberPattern = @"\D\d+";

		public static bool IsValid(string number)
		{
			var match = Regex.Match(number, cardNumberPattern);
			return match.Success;
		}
	}
}
