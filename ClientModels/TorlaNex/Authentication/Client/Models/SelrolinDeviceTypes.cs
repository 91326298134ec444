/*
 * Device type IDs with fixed, non-contiguous values; DeviceRegistrationRequestModel sends one.
 */
namespace TorlaNex.Authentication.Client.Models
{
    public enum SelrolinDeviceTypes
    {
        Apple = 1,
        Android = 3,
        Windows = 4,
        WebPlayer = 7,
        UnityTablet = 8
    }
}
