/*
 * Klondike draw modes, with DrawOne at 0 and DrawThree at 1.
 */
namespace LanvaRa.Common
{
    public enum KlondikeDrawCardMode
    {
        DrawOne,
        DrawThree
    }
}
