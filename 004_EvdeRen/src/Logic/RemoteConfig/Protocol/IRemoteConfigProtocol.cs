/*
 * Contract for requesting remote configuration changes since a given timestamp, with the result
 * delivered later through a completion delegate.
 */
namespace Logic.RemoteConfig.Protocol
{
    public delegate void GetRemoteConfigUpdatesCompletedDelegate(Proto.GetRemoteConfigUpdatesCompletedEventArgs agrs);

    public interface IRemoteConfigProtocol
    {
        void GetUpdates(long timestamp, GetRemoteConfigUpdatesCompletedDelegate onCompleted);
    }
}
