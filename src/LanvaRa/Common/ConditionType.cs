/*
 * Five comparison kinds, from Equal at 0 to LessOrEqual at 4.
 */
namespace LanvaRa.Common
{
    public enum ConditionType
    {
        Equal,
        Greater,
        Less,
        GreaterOrEqual,
        LessOrEqual,
    }
}
