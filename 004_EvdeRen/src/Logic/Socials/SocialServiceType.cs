/*
 * Social services the app tells apart; the members take the implicit values 0, 1 and 2.
 */
namespace Logic.Socials
{
    public enum SocialServiceType
    {
        Vk,
        Facebook,
        Twitter
    }
}
