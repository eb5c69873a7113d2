/*
 * Shows the sprite for the suit given in Prepare.
 */
namespace LanvaRa.Common
{
	public class SuitView : CardView
	{
		public override void Setup(CardSprites sprites)
		{
			_spriteRenderer.sprite = sprites.GetSprite(_suit);
		}
	}
}
