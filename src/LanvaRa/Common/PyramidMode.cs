/*
 * Pyramid variants with Standart at 0, followed by Giza and Seven.
 */
namespace LanvaRa.Common
{
    public enum PyramidMode
    {
        Standart,
        Giza,
        Seven
    }
}
