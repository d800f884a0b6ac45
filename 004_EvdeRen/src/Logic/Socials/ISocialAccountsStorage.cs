namespace Logic.Socials
{
    /// <summary>
    /// Describes requirement for a storage to save user's account for a social service.
    /// </summary>
    public interface ISocialAccountsStorage
    {
        /// <summary>
        /// Gets the account associated with the social service type.
        /// </summary>
        /// <param name="type">Social service type to search the account for.</param>
        SocialAccount Get(SocialServiceType type);

        /// <summary>
        /// Saves user account for the particular social service.
        /// </summary>
        /// <param name="token">The token that needs to be saved for User-Social Service.</param>
        /// <param name="expiresIn">The information about SocialAccount is actual during such period of time.</param>
        void Save(SocialServiceType type, string token, long expiresIn);
    }
}
