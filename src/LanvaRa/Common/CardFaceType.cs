/*
 * Seventeen card face choices whose implicit values run from 0 for Face_1 up to 16 for Face_17,
 * one below each name's number.
 */
namespace LanvaRa.Common
{
    public enum CardFaceType
    {
        Face_1,
        Face_2,
        Face_3,
        Face_4,
        Face_5,
        Face_6,
        Face_7,
        Face_8,
        Face_9,
        Face_10,
        Face_11,
        Face_12,
        Face_13,
        Face_14,
        Face_15,
        Face_16,
        Face_17
    }
}
