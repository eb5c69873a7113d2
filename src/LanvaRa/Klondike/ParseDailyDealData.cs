/*
 * Turns a daily deal's level text into card ids ordered for dealing. Each card code becomes suit *
 * Card.TotalRanksCount + rank. The first 28 ids are then read as seven piles of 1 to 7 cards, the
 * remaining 24 are reversed in place, the pile cards are rewritten row by row across the piles,
 * and finally the whole list is reversed. The text must therefore produce at least 52 ids, or the
 * indexing below throws.
 */
using System.Collections.Generic;
using LanvaRa.Common;

namespace LanvaRa.Klondike
{
	public static class ParseDailyDealData
	{
        /// <summary>
        /// Parses the daily data (puzzle).
        ///
        /// The level string is a sequence of cards, each written as a suit
        /// ('D','H','C','S') followed by a rank ('A', '2'-'9', 'J', 'Q', 'K';
        /// "10" is written starting with '1').
        /// The cards are then rearranged into the deal order of the deck.
        /// </summary>
		public static List<int> Parse(DailyData dailyData)
        {
            var cardIds = new List<int>(52);

            for (int i = 0; i < dailyData.Level.Length; i++)
            {
                char suitCode = dailyData.Level[i];

                // An unrecognised suit letter leaves the default Clubs, and GetRank returns Ace
                // for an unrecognised rank character, so malformed codes still produce cards.
                var suit = CardSuit.Clubs;
                var rank = CardRank.Ace;

                switch (suitCode)
                {
                    case 'D':
                        suit = CardSuit.Diamonds;
                        break;
                    case 'H':
                        suit = CardSuit.Hearts;
                        break;
                    case 'C':
                        suit = CardSuit.Clubs;
                        break;
                    case 'S':
                        suit = CardSuit.Spades;
                        break;
                    default:
                        break;
                }
                // Steps from the suit letter to its rank. A suit letter at the very end of the
                // text has no rank, and reading it throws.
                i++;
                rank = GetRank(dailyData.Level[i]);
                // For ten, the character after '1' is skipped without being checked. So "S10" uses
                // three characters, and the loop's own i++ then moves to the next card.
                if (dailyData.Level[i] == '1')
                {

                    i++;
                }
                // Packs suit and rank into one number, suit-major, so every suit occupies a block
                // of TotalRanksCount consecutive ids.
                int cardId = ((int)suit * Card.TotalRanksCount) + (int)rank;
                cardIds.Add(cardId);
            }

            //create 2d pilesArray from 1d cardArray (PopulatePile)
            List<List<int>> pilesArray = new List<List<int>>();
            // Cards 0 to 27 fill seven piles of i + 1 cards. Pile 0 gets card 0, pile 1 cards 1
            // and 2, pile 2 cards 3 to 5, and so on up to pile 6 with cards 21 to 27.
            int ci = 0;
            for (int i = 0; i < 7; i++)
            {
                pilesArray.Add(new List<int>());
                for (int j = 0; j <= i; j++)
                {
                    pilesArray[i].Add(cardIds[ci]);
                    ci++;
                }
            }
            //write deal in 1d cardArray in a fashion
            for (int i = 28; i < 40; i++)
            {
                // The twelve swaps pair slot 28 with 51, 29 with 50, and so on up to 39 with 40,
                // which reverses the 24 cards after the piles. The piles were copied out first, so
                // overwriting slots 0 to 27 next loses nothing.
                int tempI = cardIds[i];
                cardIds[i] = cardIds[51 - (i - 28)];
                cardIds[51 - (i - 28)] = tempI;
            }

            // Each pass takes the front card of every non-empty pile in pile order. The first pass
            // writes cards 0, 1, 3, 6, 10, 15, 21 to slots 0 to 6, and the second writes 2, 4, 7,
            // 11, 16, 22 to slots 7 to 12. After seven passes slots 0 to 27 are full, and a pass
            // that takes nothing ends the loop.
            ci = 0;
            while (true)
            {
                bool isCardTaken = false;
                for (int i = 0; i < 7; i++)
                {
                    if (pilesArray[i].Count > 0)
                    {
                        cardIds[ci] = pilesArray[i][0];
                        pilesArray[i].Remove(pilesArray[i][0]);
                        ci++;
                        isCardTaken = true;
                    }
                }
                if (!isCardTaken)
                    break;
            }
            //flip the card array over (FlipCardArrayOver)
            for (int i = 0; i < cardIds.Count / 2; i++)
            {
                // Swaps index i with Count - 1 - i over the first half; with 52 ids that is 26
                // swaps, so the last id written ends up first.
                int tempI = cardIds[i];
                cardIds[i] = cardIds[cardIds.Count - 1 - i];
                cardIds[cardIds.Count - 1 - i] = tempI;
            }
            return cardIds;
        }

        /// <summary>
        /// Maps one rank character to a rank. Anything unlisted, including lowercase letters, falls
        /// back to Ace.
        /// </summary>
        static CardRank GetRank(char c)
        {
            var rank = CardRank.Ace;
            switch (c)
            {
                case '1':
                    rank = CardRank.Ten;
                    break;
                case '2':
                    rank = CardRank.Two;
                    break;
                case '3':
                    rank = CardRank.Three;
                    break;
                case '4':
                    rank = CardRank.Four;
                    break;
                case '5':
                    rank = CardRank.Five;
                    break;
                case '6':
                    rank = CardRank.Six;
                    break;
                case '7':
                    rank = CardRank.Seven;
                    break;
                case '8':
                    rank = CardRank.Eight;
                    break;
                case '9':
                    rank = CardRank.Nine;
                    break;
                case 'J':
                    rank = CardRank.Jack;
                    break;
                case 'Q':
                    rank = CardRank.Queen;
                    break;
                case 'K':
                    rank = CardRank.King;
                    break;
                case 'A':
                    rank = CardRank.Ace;
                    break;
                default:
                    break;
            }
            return rank;
        }
	}
}
