/*
 * Shows the rank sprite, red for Hearts and Diamonds, black otherwise.
 */
namespace LanvaRa.Common
{
	public class RankView : CardView
	{
		public override void Setup(CardSprites sprites)
		{
			_spriteRenderer.sprite = _suit == CardSuit.Hearts || _suit == CardSuit.Diamonds 
				? sprites.GetRedSprite(_rank) 
				: sprites.GetBlackSprite(_rank);
		}
	}
}
