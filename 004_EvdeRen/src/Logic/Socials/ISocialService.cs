using System;

namespace Logic.Socials
{
    /// <summary>
    /// Describes common methods for social services management depending
    /// on application needs in various areas.
    /// </summary>
    public interface ISocialService
    {
        /// <summary>
        /// Checks if user is authenticated by the social service.
        /// </summary>
        bool IsAuthenticated();

        /// <summary>
        /// Starts authentication process.
        /// </summary>
        void Authenticate(Action<bool> onComplete);

        /// <summary>
        /// Overload without an image; a false result means the share did not go through.
        /// </summary>
        bool TryShare(string text, string link);

        /// <summary>
        /// Shares image and string with the social service.
        /// </summary>
        bool TryShare(string text, string link, byte[] image);
    }
}
