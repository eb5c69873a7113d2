/*
 * Passes play, complete and orientation calls to one serialized BaseWinAnimation. It wraps the
 * caller's callback so that IsPlayed is false before that callback runs, and it forwards
 * orientation changes only while IsPlayed is true.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LanvaRa.Common
{
    public class WinAnimationsManager : MonoBehaviour
    {
        [SerializeField] private BaseWinAnimation _winAnimation;
        public bool IsPlayed { get; private set; }
        private Action _onComplete;

        public void PlayAnimation(WinAnimationType type, List<Deck> decks, Deck finishDeck, Action onComplete, Transform target = null)
        {
            _onComplete = onComplete;
            _winAnimation.PlayAnimation(decks, finishDeck, HandleFinished, target);
            IsPlayed = true;
        }

        public void Complete()
        {
            _winAnimation.Complete();
        }

        public void ChangeOrientation()
        {
            if (IsPlayed)
            {
                _winAnimation.HandleChangeOrientation();
            }
        }

        private void HandleFinished()
        {
            IsPlayed = false;
            _onComplete();
        }
    }
}
