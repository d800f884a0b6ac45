/*
 * Intent extra keys for the add-transaction screen; each constant's value equals its name, so keys
 * read the same in code and bundle.
 */
namespace EvdeRen.Droid
{
    public static class Consts
    {
        public static class Extras
        {
            public const string AddTransactionExtra_SourceCategoryUid = "AddTransactionExtra_SourceCategoryUid";
            public const string AddTransactionExtra_DestinationCategoryUid = "AddTransactionExtra_DestinationCategoryUid";
            public const string AddTransactionExtra_SmsInfoUid = "AddTransactionExtra_SmsInfoUid";
        }
    }
}
