/*
 * Eight card back choices, from CardBack_1 at value 0 to CardBack_8 at value 7.
 */
namespace LanvaRa.Common
{
    public enum CardBackType
    {
        CardBack_1, CardBack_2, CardBack_3, CardBack_4, CardBack_5, CardBack_6, CardBack_7, CardBack_8
    }
}
