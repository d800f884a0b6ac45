using System;

namespace EvdeRen.Logic
{
    /*
 	 * Responsibility of this controller is:
 	 * 
 	 * 1) Controlling workflows on application start and wake up (that includes synchronization, current user
 	 *    profiles resolution, ect)
 	 * 
 	 * 2) Globally aware of application state to trigger UI screens appearance required upon definite
 	 *    circumstances (for example: app migration ends, etc)
 	 */

    public interface IApplicationController
    {
        /// <summary>
        /// Fires when app launched and user can interact with all screens, like Registration, Login etc.
        /// </summary>
        event Action AppStartCompleted;

        /// <summary>
        /// Raised without arguments, so the handler decides how to present the prompt.
        /// </summary>
        event Action ShowRateUsAlert;
        /// <summary>
        /// Fires when sync finished, and completed all dependence in all platform using this logic. case: GDrive and Android must be updated after sync  
        /// </summary>
        event Action AppRestoreCompleted;

        /// <summary>
        /// Fires when application is about to start migrating from logic v2 to v3
        /// </summary>
        event Action LogicMigrationStarted;

        /// <summary>
        /// Fires when v2 -> v3 migration progress changed. Parameter value is 0-100
        /// </summary>
        event Action<int> LogicMigrationProgressChanged;

        /// <summary>
        /// Fires when application is finished migration from logic v2 to v3
        /// </summary>
        event Action LogicMigrationCompleted;

        /// <summary>
        /// Fires when passcode Authorization screen should be show to enter passcode.
        /// </summary>
        event Action ShowPasscodeRequest;

        /// <summary>
        /// Fires when passcode sreen should be hided without checking passcode
        /// </summary>
        event Action HidePasscodeRequest;

        event Action FinishOnboarding;

        /// <summary>
        /// fires when any code tryes to change visibility of budget UI
        /// </summary>
        event Action BudgetVisibilityChanged;
        /// <summary>
        /// The argument carries the allowed flag, which has the same meaning as in
        /// InvokeDidRegisterUserNotifications.
        /// </summary>
        event Action<bool> DidRegisterUserNotifications;

        event Action LastOpenDateInFuture;

        /// <summary>
        /// Entry point for the start workflow described above. AppStartCompleted reports when it
        /// ends.
        /// </summary>
        void AppStart();

        void AppRestore();

        /// <summary>
        /// Returns whether the entered passcode is accepted. AbortPasscode takes no passcode at
        /// all.
        /// </summary>
        bool CheckPasscode(string passcode);

        void AbortPasscode();

        void ChangeBudgetVisibility(bool isVisible);

        /// <summary>
        /// Counterpart of the DidRegisterUserNotifications event. Pass true when the user allowed
        /// notifications.
        /// </summary>
        void InvokeDidRegisterUserNotifications(bool allowed);

        void InvokeFinishOnboarding();
    }
}
