namespace EvdeRen.Data
{
    // View ids set in code for the main screen panels (kept below the 0x7f... range of resource ids).
    public static class Ids
    {
        public const int AccountPanel = 0x00ce0001;
        public const int IncomePanel = 0x00ce0002;
        public const int ExpensePanel = 0x00ce0003;
        public const int SmsDistributionPanel = 0x00ce0004;
        public const int CategoriesDragOverlayBottomLayout = 0x00ce0005;
    }
}
