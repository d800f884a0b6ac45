/*
 * Holds the three values the wizard collects, filled one page at a time.
 */
namespace EvdeRen.Droid.Sms
{
    public class WizardState
    {
        public string CategoryUid { get; set; }
        public string BankAddress { get; set; }
        public string CardNumber { get; set; }
    }
}
