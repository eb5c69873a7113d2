/*
 * Window display modes with Fullscreen at 0, followed by Overlay and Exclusive.
 */
namespace LanvaRa.UI
{
    public enum WindowMode
    {
        Fullscreen,
        Overlay,
        Exclusive,
    }
}
