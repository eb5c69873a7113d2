/*
 * Device orientation values with Landscape at 0 and Unknown last at 2.
 */
namespace LanvaRa.Common
{
    public enum Orientation
    {
        Landscape,
        Portrait,
        Unknown
    }
}
