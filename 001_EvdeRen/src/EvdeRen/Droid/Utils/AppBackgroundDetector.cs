/*
 * Decides when the app has returned from the background so data can be resynchronized. OnPause
 * stores the time and starts a one-shot 2.5-second timer. If the timer fires before OnResume, the
 * flag is set and a sync runs from the timer thread. OnResume then syncs again if the flag is set,
 * clears it and stops the timer. The flag starts true, so the first resume always syncs.
 */
using System;
using System.Timers;
using EvdeRen.Droid.Widget;
using EvdeRen.Logic;
using Services.CommonLogic.Common;

namespace EvdeRen.Droid.Utils
{
	public class AppBackgroundDetector : IAppBackgroundDetector
	{
		private readonly ISynchronizationService syncService;
		private readonly ISettingsService settingsService;
		private readonly IDateTimeService dateTimeService;
		public bool AppWasInBackground { get;private set; }
		private Timer timer = new Timer(2500);

		public AppBackgroundDetector(ISynchronizationService syncService, ISettingsService settingsService, IDateTimeService dateTimeService)
		{
			this.dateTimeService = dateTimeService;
			this.settingsService = settingsService;
			this.syncService = syncService;
			AppWasInBackground = true;
			// With AutoReset off, the timer fires at most once per pause.
			timer.AutoReset = false;
			timer.Elapsed += OnTimerElapsed;
		}

		public void OnPause()
		{
			settingsService.EnteringBackgroundDate = dateTimeService.UtcNow;
			StartTimer();
		}

		public void OnResume()
		{
			if (AppWasInBackground)
			{
				syncService.Synchronize();
			}
			StopTimer();
		}

		private void StartTimer()
		{
			Console.WriteLine($" AppBackgroundSynchronizer :: StartTimer, Time = {DateTime.Now}");
			timer.Start();
		}

		private void StopTimer()
		{
			Console.WriteLine($" AppBackgroundSynchronizer :: StartTimer, Time = {DateTime.Now}");
			AppWasInBackground = false;
			timer.Stop();
		}

		private void OnTimerElapsed(object sender, ElapsedEventArgs e)
		{
			AppWasInBackground = true;
			syncService.Synchronize();
		}
	}
}
