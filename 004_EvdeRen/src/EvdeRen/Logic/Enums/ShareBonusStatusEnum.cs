/*
 * Lists three share-bonus states, numbered implicitly from 0 (NotUsed).
 */
namespace EvdeRen.Logic.Enums
{
    public enum ShareBonusStatusEnum
    {
        NotUsed,
        Used,
        Requested,
    }
}
