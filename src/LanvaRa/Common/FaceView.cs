/*
 * Shows the face-art sprite for this view's suit and rank.
 */
namespace LanvaRa.Common
{
	public class FaceView : CardView
	{
		public override void Setup(CardSprites sprites)
		{
			_spriteRenderer.sprite = sprites.GetFaceSprite(_suit, _rank);
		}
	}
}
