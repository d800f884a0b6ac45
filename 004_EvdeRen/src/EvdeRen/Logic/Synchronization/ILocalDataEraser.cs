/*
 * Erases local data and raises LocalDataDeleted; the flag defaults to false.
 */
using System;

namespace EvdeRen.Logic.Synchronization
{
    public interface ILocalDataEraser
    {
        event Action LocalDataDeleted;

        void DeleteLocalData(bool fromBalanceRecalculation = false);
    }
}
