/*
 * Single callback that receives the deck a click landed on.
 */
namespace LanvaRa.Common
{
    public interface IDeckClick
    {
        void OnDeckClick(Deck deck);
    }
}
