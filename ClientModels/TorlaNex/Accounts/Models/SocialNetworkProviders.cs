/*
 * Names social network providers by integer code, starting at 1, so a default of 0 matches none.
 */
namespace TorlaNex.Accounts.Models
{
    public enum SocialNetworkProviders
    {
        Selrolin = 1,
        Facebook = 2,
        AppleGameCenter = 3,
        GooglePlus = 4
    }
}
