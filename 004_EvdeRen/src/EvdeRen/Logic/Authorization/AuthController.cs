/*
 * Sends account requests (login, registration, password restore, account change and push-token
 * registration) through one SyncServiceClient and finishes each one in a completion handler wired
 * up in the constructor. Each request method builds a protobuf request from a trimmed email plus
 * device id and version read from settings. It passes a state object holding the credentials and
 * the caller's callback as the async user state, so the matching handler can recover them. On a
 * valid response, the handlers store the sync email, session key and saved profile, raise
 * UserChanged and then call back. Logout clears the session and sync settings and re-verifies the
 * license.
 */
namespace EvdeRen.Logic.Authorization
{
    using System;

    using EvdeRen.Data.Common;
    using EvdeRen.Logic.Categories;
    using EvdeRen.Logic.License;

    using Google.ProtocolBuffers;

    using Proto;


    public class AuthController : IAuthController
    {
        private readonly ISettingsService settingsService;
        private readonly ILicenseManager licenseManager;
        private readonly SyncServiceClient _syncServiceClient;
        private readonly IProfilesStorage profileStorage;
        private readonly ICategoryUiController categoryController;
        private readonly ISynchronizationService syncService;

        /// <summary>
        /// Static, so one lock is shared by every instance; it covers only building and sending
        /// requests, and the completion handlers run without it.
        /// </summary>
        private static readonly object _syncObject = new object();

        /// <summary>
        /// Starts with an empty delegate so the handlers and Logout can raise it without a null
        /// check when nobody has subscribed.
        /// </summary>
        public event Action UserChanged = () => { };

        public AuthController(
            ISettingsService settingsService,
            ILicenseManager licenseManager,
            IProfilesStorage profileStorage,
            ICategoryUiController categoryController,
            ISynchronizationService syncService
            )
        {
            this.syncService = syncService;
            this.categoryController = categoryController;
            this.profileStorage = profileStorage;
            this.settingsService = settingsService;
            this.licenseManager = licenseManager;

            // The client is created here rather than injected, and each completion event is
            // subscribed once, so every async reply comes back to the handlers below whichever
            // method started it.
            _syncServiceClient = new SyncServiceClient();

            _syncServiceClient.RegisterAndroidCompleted += OnRegisterAndroidCompleted;
            _syncServiceClient.LoginAndroidCompleted += OnLoginAndroidCompleted;
            _syncServiceClient.RestorePasswordCompleted += OnRestorePasswordCompleted;
            _syncServiceClient.ChangeAccountInfoCompleted += OnChangeAccountInfoCompleted;
            _syncServiceClient.RegisterPushTokenCompleted += HandleRegisterPushTokenCompleted;
        }

        public void RegisterPushToken()
        {
            var pushRequestBuilder = PushRequest.CreateBuilder();

            pushRequestBuilder.SetDeviceId(this.settingsService.DeviceUid);
            pushRequestBuilder.SetDeviceToken(this.settingsService.PushDeviceToken);
            
            // The setting "default" means the device locale is used instead. Locales ru, fr, de,
            // es, it, pt and uk all map to "ru", and any other locale maps to "en": for example
            // "fr" gives "ru" and "ja" gives "en". A language set explicitly is sent as it stands.
            var lang = this.settingsService.ApplicationLanguage;
            if (this.settingsService.ApplicationLanguage == "default")
            {
                lang = Java.Util.Locale.Default.Language.ToLower();
                switch (lang)
                {
                    case "ru":
                    case "fr":
                    case "de":
                    case "es":
                    case "it":
                    case "pt":
                    case "uk":
                        lang = "ru";
                        break;
                    default:
                        lang = "en";
                        break;
                }
            }

            pushRequestBuilder.SetDeviceLanguage(lang);

            Console.WriteLine($"PUSHTOKEN for Device {this.settingsService.DeviceUid} was sent");
            // BuildPartial builds the message without the library's check that required fields are
            // set.
            this._syncServiceClient.RegisterPushTokenAsync(pushRequestBuilder.BuildPartial());
        }

        /// <summary>
        /// The reply to a push-token registration is not inspected.
        /// </summary>
        private void HandleRegisterPushTokenCompleted(object sender, RegisterPushTokenCompletedEventArgs e)
        {
        }

        /// <summary>
        /// Reads the saved password for the email from profile storage and then follows the normal
        /// login path.
        /// </summary>
        public void SwitchUser(string email, Action<LoginAndroidCompletedEventArgs> onCompleted)
        {
            var password = this.profileStorage.GetPassword(email);
            LoginAndroid(email, password, onCompleted);
        }

        public void SwitchUser(string email, string password, Action<LoginAndroidCompletedEventArgs> onCompleted)
        {
            LoginAndroid(email, password, onCompleted);
        }

        public void LoginAndroid(string email, string password, Action<LoginAndroidCompletedEventArgs> onCompleted)
        {
            lock (_syncObject)
            {
                // Trimming before the state is built means settings and profile storage are keyed
                // by the same email string that is sent to the server.
                email = email.Trim();
                var logIn = LoginRequest.CreateBuilder();
                logIn.SetEmail(email.Trim());
                logIn.SetPassword(password);
                logIn.SetVersion(this.settingsService.CurrentLogicVersion);
                logIn.SetDeviceUId(this.settingsService.DeviceUid);

                // Credentials travel with the request and are written to storage only in the
                // completion handler, after the server accepts them.
                var loginState = new LoginState { Email = email, Password = password, Callback = onCompleted };

                _syncServiceClient.LoginAndroidAsync(logIn.BuildPartial(), loginState);
            }
        }

        private void OnLoginAndroidCompleted(object sender, LoginAndroidCompletedEventArgs e)
        {
            var loginState = e.UserState as LoginState;
            var callBack = loginState?.Callback;
            // Storage is touched only when the response is valid and the user state really is a
            // LoginState. Otherwise the callback is raised at once with the failed args, and it is
            // null as well when the state is missing.
            if (ResponseValidator.IsValid(e) && loginState != null)
            {
                this.settingsService.EmailForSync = loginState.Email;
                this.settingsService.SessionKeyForSync = e.Response.SessionKey;
                this.settingsService.LogExpenseTutorialShown = true;
                this.profileStorage.SaveProfile(loginState.Email, loginState.Password);
                this.UserChanged();
                // A restored license is dropped for the new account. The caller's callback waits
                // until license verification finishes, so it sees the license state of the account
                // that just logged in.
                this.licenseManager.KillRestoredLicense();
                this.licenseManager.VerifyAsync(_ => callBack.SafeRaise(e));
            }
            else
            {
                callBack.SafeRaise(e);
            }
        }

        public void RegisterAndroid(string email, string password, RegisterAndroidCompletedEventHandler onCompleted)
        {
            lock (_syncObject)
            {
                var register = RegisterRequest.CreateBuilder();

                email = email.Trim();

                register.SetEmail(email);
                register.SetPassword(password);
                register.SetVersion(this.settingsService.CurrentLogicVersion);
                register.SetDeviceUId(this.settingsService.DeviceUid);
                // A Ukrainian UI language is sent to the server as "ru", and every other language
                // passes through unchanged; RestorePassword and ChangeAccountInfo apply the same
                // mapping.
                register.SetLang(Data.Text.Language == "uk" ? "ru" : Data.Text.Language);

                var registerState = new RegisterState { Email = email, Password = password, Callback = onCompleted };

                _syncServiceClient.RegisterAndroidAsync(register.BuildPartial(), registerState);
            }
        }

        /// <summary>
        /// Saves the session the same way login does but skips license handling, and calls the
        /// callback directly for both success and failure.
        /// </summary>
        private void OnRegisterAndroidCompleted(object sender, RegisterAndroidCompletedEventArgs e)
        {
            var registerState = e.UserState as RegisterState;
            var callBack = registerState?.Callback;
            if (ResponseValidator.IsValid(e) && registerState != null)
            {
                this.settingsService.EmailForSync = registerState.Email;
                this.settingsService.SessionKeyForSync = e.Response.SessionKey;
                this.profileStorage.SaveProfile(registerState.Email, registerState.Password);
                this.UserChanged();
            }
            callBack?.Invoke(e);
        }

        public void RestorePassword(string email, RestorePasswordCompletedEventHandler onCompleted)
        {
            lock (_syncObject)
            {
                var restore = RestoreRequest.CreateBuilder();

                email = email.Trim();

                restore.SetEmail(email);
                restore.SetVersion(this.settingsService.CurrentLogicVersion);
                restore.SetLang(Data.Text.Language == "uk" ? "ru" : Data.Text.Language);

                // No state object is built here; the caller's handler itself is the user state,
                // and OnRestorePasswordCompleted casts it back.
                _syncServiceClient.RestorePasswordAsync(restore.BuildPartial(), onCompleted);
            }
        }

        /// <summary>
        /// Clears the sync email and session key to empty strings and raises UserChanged before the
        /// sync settings are reset. The optional callback runs only after license verification
        /// completes.
        /// </summary>
        public void Logout(Action callback = null)
        {
            lock (_syncObject)
            {
                this.settingsService.EmailForSync = string.Empty;
                this.settingsService.SessionKeyForSync = string.Empty;
                this.UserChanged();
                this.syncService.ResetSyncSettings();
                
                this.licenseManager.VerifyAsync(_ => callback.SafeRaise());
            }
        }

        public void ChangeAccountInfo(string email, string newPassword, ChangeAccountInfoCompletedEventHandler onCompleted)
        {
            lock (_syncObject)
            {
                email = email.Trim();

                var changeAccount = (ChangeAccountInfoRequest.CreateBuilder());
                changeAccount.SetDeviceUId(this.settingsService.DeviceUid);
                // The change is authenticated with the current session key, so a logged-in session
                // must already exist.
                changeAccount.SetSessionKey(this.settingsService.SessionKeyForSync);
                changeAccount.SetEmail(email);
                changeAccount.SetPassword(newPassword);
                changeAccount.SetLang(Data.Text.Language == "uk" ? "ru" : Data.Text.Language);

                var changeAccountState = new ChangeAccountState { Email = email, Password = newPassword, Callback = onCompleted };

                _syncServiceClient.ChangeAccountInfoAsync(changeAccount.BuildPartial(), changeAccountState);
            }
        }

        private void OnRestorePasswordCompleted(object sender, RestorePasswordCompletedEventArgs e)
        {
            var callBack = e.UserState as RestorePasswordCompletedEventHandler;
            callBack?.Invoke(e);
        }

        private void OnChangeAccountInfoCompleted(object sender, ChangeAccountInfoCompletedEventArgs e)
        {
            var changeAccountState = e.UserState as ChangeAccountState;
            var callBack = changeAccountState?.Callback;
            if (ResponseValidator.IsValid(e) && changeAccountState != null)
            {
                // The old profile must be deleted before EmailForSync is overwritten, because its
                // key is read from that setting; in the reverse order the old entry would remain.
                this.profileStorage.DeleteProfile(this.settingsService.EmailForSync);
                this.profileStorage.SaveProfile(changeAccountState.Email, changeAccountState.Password);
                this.settingsService.EmailForSync = changeAccountState.Email;
                this.UserChanged();
            }
            callBack?.Invoke(e);
        }
    }

    /// <summary>
    /// Carries the requested email, the new password and the caller's handler from
    /// ChangeAccountInfo to its completion handler.
    /// </summary>
    public class ChangeAccountState
    {
        public string Email { get; set; }
        public string Password { get; set; }
        public ChangeAccountInfoCompletedEventHandler Callback { get; set; }
    }

    /// <summary>
    /// Carries login credentials and the caller's callback through the async call, so that they are
    /// saved only on success.
    /// </summary>
    public class LoginState
    {
        public string Email { get; set; }
        public string Password { get; set; }
        public Action<LoginAndroidCompletedEventArgs> Callback { get; set; }
    }

    /// <summary>
    /// Carries registration credentials and the caller's handler through the async call to
    /// OnRegisterAndroidCompleted.
    /// </summary>
    public class RegisterState
    {
        public string Email { get; set; }
        public string Password { get; set; }
        public RegisterAndroidCompletedEventHandler Callback { get; set; }
    }
}
