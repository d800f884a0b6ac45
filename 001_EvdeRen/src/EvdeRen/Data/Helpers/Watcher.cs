/*
 * Times a piece of work through one shared instance and writes a console line when the work runs
 * longer than a threshold, which is 100 ms unless the caller passes another value.
 */
using System;
using System.Diagnostics;

namespace EvdeRen.Data.Helpers
{
    public class Watcher
    {
        private const int DefaultWarningMilliseconds = 100;

        public static Watcher Instance { get; } = new Watcher();

        private Watcher()
        {
        }

        public void RunNewInstance(string name, Action work, int warningMilliseconds = DefaultWarningMilliseconds)
        {
            var stopwatch = Stopwatch.StartNew();
            try
            {
                work();
            }
            finally
            {
                // Stopping inside finally means a run that throws is still timed and reported
                // before the exception propagates.
                stopwatch.Stop();
                if (stopwatch.ElapsedMilliseconds > warningMilliseconds)
                {
                    Console.WriteLine($"Watcher :: {name} took {stopwatch.ElapsedMilliseconds} ms (more than {warningMilliseconds} ms)");
                }
            }
        }
    }
}
