/*
 * Orientation choices with Auto at 0, followed by Portrait and Landscape.
 */
namespace LanvaRa.Common
{
    public enum OrientationType
    {
        Auto,
        Portrait,
        Landscape
    }
}
