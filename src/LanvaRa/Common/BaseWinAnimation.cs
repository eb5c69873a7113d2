/*
 * Abstract Unity component base for win animations: each one reports its WinAnimationType and
 * implements playing, forced completion and orientation handling.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LanvaRa.Common
{
    public abstract class BaseWinAnimation : MonoBehaviour
    {
        public abstract WinAnimationType WinAnimationType { get; }
        public abstract void PlayAnimation(List<Deck> decks, Deck finishDeck, Action onFinished, Transform target);
        public abstract void Complete();
        public abstract void HandleChangeOrientation();
    }
}
