/*
 * Describes a transaction moving amounts from a source uid to a destination uid, with one amount
 * per side, a deleted flag and a nullable completion state.
 */
namespace Evderen.Services.CommonLogic.Interfaces.Objects
{
    public interface ITransaction
    {
        string DestinationUidVer2 { get; set; }
        string Uid { get; set; }
        string SourceUid { get; set; }
        string DestinationUid { get; set; }
        decimal SourceAmount { get; set; }
        decimal DestinationAmount { get; set; }
        bool Deleted { get; set; }
        bool? IsComplete { get; set; }
    }
}
