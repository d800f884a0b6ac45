/*
 * Authentication error codes start at 100 and each later member takes the next integer, ending
 * with UserNotFound at 109.
 */
namespace Evderen.Services.CommonLogic.Enums.ErrorCodes
{
    public enum AuthErrors
    {
        UnknownFailure = 100,
        InvalidEmail,
        EmptyPassword,
        InvalidPassword,
        FailedToAuthenticate,
        UserExists,
        PasswordChangeEmpty,
        PasswordNoMatch,
        FailedPasswordChange,
        UserNotFound
    }
}
