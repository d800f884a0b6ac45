/*
 * Declares callback delegate types that each receive the completion arguments of an account
 * change, a registration or a password restore.
 */
using Proto;

namespace EvdeRen.Logic.Authorization
{
    public delegate void ChangeAccountInfoCompletedEventHandler(ChangeAccountInfoCompletedEventArgs e);

    public delegate void RegisterAndroidCompletedEventHandler(RegisterAndroidCompletedEventArgs e);

    public delegate void RestorePasswordCompletedEventHandler(RestorePasswordCompletedEventArgs e);
}
