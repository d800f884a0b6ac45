/*
 * Four-member audience enum; None has value 0, so it is the default for an unset field.
 */
namespace EvdeRen.Droid.Social.Facebook
{
    public enum DefaultAudience
    {
        None,
        OnlyMe,
        Friends,
        Everyone
    }
}
