/*
 * Lists the two Android platform values, GooglePlay at 0 and Amazon at 1.
 */
namespace LanvaRa.Common
{
    public enum AndroidPlatform
    {
        GooglePlay,
        Amazon
    }
}
