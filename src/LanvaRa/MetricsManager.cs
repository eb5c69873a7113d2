/*
 * Enums classifying the device's mobile platform and screen form factor.
 */
namespace LanvaRa
{
    public enum MobilePlatform
    {
        iOS = 0,
        Android = 1,
        Amazon = 2,
        Other = 3
    }

    public enum ScreenType
    {
        Phone = 0,
        Tablet = 1
    }
}
