/*
 * Win animation styles, with FlyAndRotate at 0 and Figures at 1.
 */
namespace LanvaRa.Common
{
    public enum WinAnimationType
    {
        FlyAndRotate,
        Figures,
    }
}
