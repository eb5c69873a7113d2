/*
 * Five background choices, Back_1 to Back_5, with implicit values 0 to 4.
 */
namespace LanvaRa.Common
{
    public enum BackgroundType
    {
        Back_1,
        Back_2,
        Back_3,
        Back_4,
        Back_5
    }
}
