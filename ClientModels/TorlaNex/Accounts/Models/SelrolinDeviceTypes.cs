/*
 * Identifies client device platforms; the gaps in values mean a cast of 2, 5 or 6 matches no
 * member.
 */
namespace TorlaNex.Accounts.Models
{
    public enum SelrolinDeviceTypes
    {
        Apple = 1,
        Android = 3,
        Windows = 4,
        WebPlayer = 7,
    }
}
