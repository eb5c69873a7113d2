/*
 * Screen edges with Bottom at 0 and None last at 4.
 */
namespace LanvaRa.Extensions
{
    public enum ScreenEdge
    {
        Bottom,
        Top,
        Left,
        Right,
        None,
    }
}
