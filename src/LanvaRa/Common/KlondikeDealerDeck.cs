/*
 * Swaps the stock's sign between the recycle sprite, shown while the engine still allows turning
 * the waste back, and the cross sprite; with no sign renderer assigned, both calls do nothing.
 */
using UnityEngine;

namespace LanvaRa.Common
{
	public class KlondikeDealerDeck : Deck
	{
		[SerializeField]
		private SpriteRenderer _recycleSign;

		[SerializeField]
		private Sprite _recycle;

        [SerializeField]
        private Sprite _cross;

        public override DeckType Type
		{
			get { return DeckType.Dealer; }
		}

        public void ShowRecycleSign()
        {
            if (_recycleSign != null)
            {
                _recycleSign.sprite = _recycle;
            }
        }

        public void HideRecycleSign()
        {
            if (_recycleSign != null)
            {
                _recycleSign.sprite = _cross;
            }
        }
	}
}
