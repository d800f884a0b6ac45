/*
 * Exposes one parameterless void call that asks for remote configuration updates, so no result
 * comes back to the caller directly.
 */
using EvdeRen.Generics;
using EvdeRen.Logic;
using Logic.RemoteConfig.Protocol;
using Logic.RemoteConfig.Settings;
using Logic.SaleSpace;
using Proto;
using TinyIoC;

namespace Logic.RemoteConfig
{
    public interface IRemoteConfigService
    {
        void GetUpdates();
    }
}
