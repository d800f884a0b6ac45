/*
 * Coordinates the app's lifecycle: startup migration, passcode gating when the app is restored,
 * purchase and license reconfirmation, and the once-a-day maintenance work. AppStart runs a
 * migration if settings ask for one, then converts denominations and raises AppStartCompleted.
 * AppRestore asks for the passcode. Once the passcode is accepted (or none is needed),
 * PasscodeAccepted counts the launch, decides whether a new day has begun, runs the daily work and
 * refreshes currency rates. A two-second timer also triggers the daily work just after midnight,
 * on a timer thread, so RunNewDay serializes itself on lockObject.
 */
using System;
using EvdeRen.Data.Common;
using Logic.Denomination;
using EvdeRen.Logic.License;
using EvdeRen.Logic.Purchases;
using Logic.RemoteConfig;
using Services.CommonLogic.Common;
using EvdeRen.Logic.Transactions.Repeating;
using System.Timers;
using Timer = System.Timers.Timer;

namespace EvdeRen.Logic
{
	public class ApplicationController : IApplicationController
	{
		/// <summary>
		/// Keeps the passcode screen from being requested twice while one is already showing.
		/// PasscodeAccepted and AbortPasscode clear it.
		/// </summary>
		private bool isWaitingForPasscode;
		/// <summary>
		/// TryShowRateUs compares with equality, so the alert fires only on the launch where the
		/// counter reaches exactly 10.
		/// </summary>
		private const int launchesCountForRate = 10;

		private readonly IBudgetController budgetController;
		private readonly ILicenseManager licenseManager;
		private readonly IPurchaseProtocol purchaseProtocol;
		private readonly ISettingsService settingsService;
		private readonly IMigrationService migrationService;
		private readonly IOldStatisticsService statisticsService;
		private readonly ILogger logger;
		private readonly IMobileCurrencyRateService currencyRateService;
		private readonly IDenominationManager denominationManager;
		private readonly IDateTimeService dateTimeService;
		private readonly IRepeatingTransactionService repeatingService;
		private readonly IRemoteConfigService remoteConfigService;

		/// <summary>
		/// Each event starts with an empty handler, so raising it without subscribers does not
		/// throw.
		/// </summary>
		public event Action LogicMigrationStarted = () => { };
		public event Action<int> LogicMigrationProgressChanged = a => { };
		public event Action LogicMigrationCompleted = () => { };
		public event Action AppStartCompleted = () => { };
		public event Action AppRestoreCompleted = () => { };
		public event Action ShowPasscodeRequest = () => { };
		public event Action HidePasscodeRequest = () => { };
		public event Action BudgetVisibilityChanged = () => { };
		public event Action<bool> DidRegisterUserNotifications = a => { };
		public event Action ShowRateUsAlert = () => { };
		public event Action FinishOnboarding = () => { };
		public event Action LastOpenDateInFuture = () => { };

		public ApplicationController(
			ILicenseManager licenseManager,
			IPurchaseProtocol purchaseProtocol,
			IBudgetController budgetController,
			ISettingsService settingsService,
			IMigrationService migrationService,
			ILogger logger,
			IOldStatisticsService statisticsService,
			IMobileCurrencyRateService currencyRateService,
			IDenominationManager denominationManager,
			IDateTimeService dateTimeService,
			IRepeatingTransactionService repeatingService,
			IRemoteConfigService remoteConfigService)
		{
			this.remoteConfigService = remoteConfigService;
			this.repeatingService = repeatingService;
			this.dateTimeService = dateTimeService;
			this.denominationManager = denominationManager;
			this.currencyRateService = currencyRateService;
			this.logger = logger;
			this.budgetController = budgetController;
			this.migrationService = migrationService;
			this.settingsService = settingsService;
			this.purchaseProtocol = purchaseProtocol;
			this.licenseManager = licenseManager;
		    this.statisticsService = statisticsService;

			this.migrationService.MigrationProgressChanged += progress => this.LogicMigrationProgressChanged(progress);

			try
			{
				// The 2000 ms interval pairs with the 2.5-second lookback in IsNewDayHasCome, so a
				// tick lands inside the window just after midnight.
				var timer = new Timer(2.0 * 1000);
				timer.Elapsed += IsNewDayHasCome;
				timer.Start();
			}
			catch (Exception ex)
			{
				logger.Report(ex, "");
			}
		}

		#region Start, foreground, background, continue

		private object lockObject = new object();

		public void AppStart()
		{
			if (settingsService.NeedMakeMigrate)
			{
				LogicMigrationStarted();
                
				// Conversion and AppStartCompleted run in the completion callback, only after
				// migration finishes.
				migrationService.Migrate(() =>
				{
					LogicMigrationCompleted();
					denominationManager.ConvertByrToBynIfNeeded();
					AppStartCompleted();
				});
			}
			else
			{
				denominationManager.ConvertByrToBynIfNeeded();
				AppStartCompleted();
			}
		}

		public void AppRestore()
		{
			RequestPasscodeIfNeeded();
			// On successful reconfirmation the license is verified again. The call below verifies
			// immediately without waiting for the callback.
			purchaseProtocol.ReconfirmPurchases(success =>
			{
			    Console.WriteLine($"ApplicationController::AppRestore. success = {success}");
			    if (success)
			    {
			        licenseManager.VerifyAsync(null);
			    }
			}, true);
			licenseManager.VerifyAsync(null);
			// Raised at once, not after the reconfirmation callback.
			AppRestoreCompleted();
		}

		private void RequestPasscodeIfNeeded()
		{
			if (IsPasscodeNeeded())
			{
				if (!isWaitingForPasscode)
				{
					settingsService.PasscodeRequested = true;
					ShowPasscodeRequest();
					isWaitingForPasscode = true;

				}
			}
			else
			{
				PasscodeAccepted();
			}
		}

		/// <summary>
		/// A pending request stored in PasscodeRequested always requires the passcode. An empty
		/// passcode never does. With a delay, elapsed seconds are truncated first: with a delay of
		/// 60, an absence of 60.9 s gives 60, which is not greater, so no passcode is asked.
		/// </summary>
		bool IsPasscodeNeeded()
		{
			if (!settingsService.PasscodeRequested)
			{
				if (string.IsNullOrEmpty(settingsService.PasscodeValue))
					return false;

				return settingsService.PasscodeDelayEnabled
					? (int)(dateTimeService.UtcNow - settingsService.EnteringBackgroundDate).TotalSeconds >
					  settingsService.PasscodeDelaySeconds
					: true;
			}
			return true;
		}

		#endregion

		#region Passcode

		public bool CheckPasscode(string passcode)
		{
			// Plain string equality on the stored value.
			var passcodeIsValid = settingsService.PasscodeValue == passcode;
			if (passcodeIsValid)
				PasscodeAccepted();

			return passcodeIsValid;
		}

		public void AbortPasscode()
		{
			isWaitingForPasscode = false;
		}

		#endregion
	
		#region Budget Visibility

		public void ChangeBudgetVisibility(bool isVisible)
		{
			settingsService.ShowBudgettingValuesInMainScreen = isVisible;
			BudgetVisibilityChanged();
		}

		
	    #endregion

		#region Private

		private void PasscodeAccepted()
		{
			isWaitingForPasscode = false;
			settingsService.PasscodeRequested = false;
			HidePasscodeRequest();

			// Pulls a future report date back to today, so a clock moved backwards does not block
			// IsNewDay.
			if (settingsService.LastTimeDayReportShown > DateTime.Now.Date)
				settingsService.LastTimeDayReportShown = DateTime.Now.Date;

			TryShowRateUs();

			// A new day runs the daily work, which also updates LastOpenedDate. A stored date in
			// the future only raises an event and leaves the date untouched.
			if (IsNewDay())
			{
				RunNewDay();
			}
			else if (settingsService.LastOpenedDate.Date > DateTime.Now.Date)
			{
				LastOpenDateInFuture();
			}
			else
			{
				settingsService.LastOpenedDate = DateTime.Now;
			}

			currencyRateService.UpdateCurrenciesRates();
        }

	    void IsNewDayHasCome(object sender, ElapsedEventArgs e)
		{
			var date = DateTime.Now;

			// True only within 2.5 s after midnight. For example, 00:00:01.5 minus 2.5 s is
			// 23:59:59 of the previous day.
			if (date.AddSeconds(-2.5).Date != date.Date)
				RunNewDay();
		}

		private void RunNewDay()
		{
			lock (lockObject)
			{
				// Kept so it can be restored if any step fails, letting the next open retry the
				// daily work.
				var oldDateTimeValue = settingsService.LastOpenedDate;

				settingsService.LastOpenedDate = DateTime.Now;
				
				denominationManager.ConvertByrToBynIfNeeded();

				try
				{
					repeatingService.RepeatTransactions();
					budgetController.RecalculatePeriodizedLimits();
					statisticsService.CreateDailyReport();
					settingsService.OnboardingDelayed = false;

					// The OR keeps the flag once it is set. Last opened Monday 09:00 and now
					// Thursday 10:00 gives 3.04 days, which sets it.
					settingsService.NeedReollacateMissedTransactions |=
						(DateTime.Now - oldDateTimeValue).TotalDays >= 3;
				}
				catch (Exception ex)
				{
					settingsService.LastOpenedDate = oldDateTimeValue;
					logger.Report(ex, "ApplicationController :: RunNewDay");
				}
			}
		}

		private bool IsNewDay()
		{

			// MinValue means never opened. A new day needs the last open before today and no day
			// report shown today.
			var isLastTimeOpenedFilled = settingsService.LastOpenedDate.Date != DateTime.MinValue && settingsService.LastOpenedDate.Date < DateTime.Now.Date;
			var isRecentlyOpenedDifferentThanLastTimeDayReportShown = DateTime.Now.Date > settingsService.LastTimeDayReportShown.Date;
			return isLastTimeOpenedFilled && isRecentlyOpenedDifferentThanLastTimeDayReportShown;
		}

		private void TryShowRateUs()
		{
			settingsService.LaunchesCount++;
			if (settingsService.LaunchesCount == launchesCountForRate && ShowRateUsAlert != null)
				ShowRateUsAlert();
		}

		#endregion

		public void InvokeDidRegisterUserNotifications(bool allowed)
		{
			DidRegisterUserNotifications.Invoke(allowed);
		}

		public void InvokeFinishOnboarding()
		{
			FinishOnboarding.Invoke();
		}
	}
}
