/*
 * Declares the authentication contract. Login, user switching, registration, password restore,
 * account change and logout all report back through callbacks rather than return values. The
 * UserChanged event is exposed for subscribers.
 */
using System;
using Proto;

namespace EvdeRen.Logic.Authorization
{
    public interface IAuthController
    {
        event Action UserChanged;

        /// <summary>
        /// This overload takes only an email; the next one also takes a password for the target
        /// user.
        /// </summary>
        void SwitchUser(string email, Action<LoginAndroidCompletedEventArgs> onCompleted);

        void SwitchUser(string email, string password, Action<LoginAndroidCompletedEventArgs> onCompleted);

        void LoginAndroid(String email, String password, Action<LoginAndroidCompletedEventArgs> onCompleted);

        void RegisterAndroid(String email, String password, RegisterAndroidCompletedEventHandler onCompleted);

        void RestorePassword(String email, RestorePasswordCompletedEventHandler onCompleted);

        /// <summary>
        /// The callback defaults to null, so callers may omit it.
        /// </summary>
        void Logout(Action callback = null);

        void ChangeAccountInfo(String email, String newPassword, ChangeAccountInfoCompletedEventHandler onCompleted);

        /// <summary>
        /// Takes no arguments and offers no callback, so the caller gets no result back.
        /// </summary>
        void RegisterPushToken();
    }
}
