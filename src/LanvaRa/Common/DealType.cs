/*
 * Serializable deal kinds in which Random is 0 and so the default value.
 */
using System;

namespace LanvaRa.Common
{
    [Serializable]
    public enum DealType
    {
        Random,
        Winning,
        Restart,
        DailyDeal,
        Online
    }
}
