/*
 * A/B testing contract with four bool feature checks, plus getters and setters for two test-group
 * assignments.
 */
namespace EvdeRen.Logic.ABTesting
{
    using global::Logic.ABTesting;

    public interface IAbTestingService 
    {
        bool ShowNewPremiumScreen();
        bool ShowNewPrices();
        bool IsPurchasesRenewable();
        bool IsLastSnippetTrial();

        ABCTest2017MarchGroup GetTestGroupForUserMarch2017();
        ABTest2017AprilGroup GetTestGroup2017April();

        void SetTestGroup2017April();

        /// <summary>
        /// none defaults to false, so callers may leave it out.
        /// </summary>
        void SetTestGroupForUserMarch2017(bool none = false);
    }
}
