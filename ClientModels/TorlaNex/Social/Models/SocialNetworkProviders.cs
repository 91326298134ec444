/*
 * Integer codes for the linked social networks. The values start at 1, so the default 0 matches no
 * provider.
 */
namespace TorlaNex.Social.Models
{
    public enum SocialNetworkProviders : int
    {
        Selrolin = 1,
        Facebook = 2,
        AppleGameCenter = 3,
        GooglePlus = 4
    }
}
