/*
 * Entries of the main screen's navigation drawer, from profile to support chat.
 */
namespace EvdeRen.Droid.Classes._Activities.MainScreen
{
    public enum DrawerItemEnum
    {
        Profile,
        Feed,
        DayCheck,
        PieStat,
        History,
        GetWebGift,
        RateUs,
        Sms,
        Settings,
        Help,
        SupportChat
    }
}
