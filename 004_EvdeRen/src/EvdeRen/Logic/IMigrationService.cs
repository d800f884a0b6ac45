/*
 * Declares migration that reports integer progress and signals completion through the callback
 * passed in.
 */
using System;

namespace EvdeRen.Logic
{
    public interface IMigrationService
    {
        event Action<int> MigrationProgressChanged;

        void Migrate(Action migrationCompleted);

        void ExecuteTagMigration();
    }
}
