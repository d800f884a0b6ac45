/*
 * Carries the completion callback of a remote-config updates request as call state.
 */
using Logic.RemoteConfig.Protocol;

namespace Logic.RemoteConfig.States
{
    public class GetRemoteConfigState
    {
        public GetRemoteConfigUpdatesCompletedDelegate Callback { get; set; }
    }
}
