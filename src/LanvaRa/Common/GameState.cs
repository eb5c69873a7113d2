/*
 * Serializable game phases in which Default is 0, so an unset state reads as Default.
 */
using System;

namespace LanvaRa.Common
{
    [Serializable]
    public enum GameState
    {
        Default,
        Dealing,
        Playing,
        PlayWinAnimation,
        Win,
        Idle,
        Autocomplete,
        WaitWinAnimation
    }
}
