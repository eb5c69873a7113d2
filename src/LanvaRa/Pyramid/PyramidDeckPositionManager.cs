/*
 * Turns generic deck layout types into Pyramid-specific ones for the current mode, then hands them
 * to the base DeckPositionManager. The mode starts as Standart and changes only through
 * SetPyramidMode. That call must therefore come before positions are set if Giza or Seven are to
 * get their own layouts.
 */
using LanvaRa.Common;
using System.Collections.Generic;


namespace LanvaRa.Pyramid
{
    /// <summary>
    /// Pyramid deck position manager.
    /// </summary>
    public class PyramidDeckPositionManager : DeckPositionManager
    {
        #region Private variable

        private PyramidMode _pyramidMode = PyramidMode.Standart;

        #endregion Private variable

        #region Public method

        /// <summary>
        /// Set pyramid mode.
        /// </summary>
        /// <param name="pyramidMode"></param>
        public void SetPyramidMode(PyramidMode pyramidMode)
        {
            _pyramidMode = pyramidMode;
        }

        /// <summary>
        /// Set list of decks positions.
        /// </summary>
        public override void SetDecksPositions(DeckType deckType, List<Deck> decks, float yOffset, bool isLandscape, bool needMirrorX = false, bool keepOrder = false)
        {
            if (deckType == DeckType.Tableau)
            {
                // Tableau decks always ignore keepOrder. Giza and Seven get their own tableau
                // layouts, while Standart keeps DeckType.Tableau.
                keepOrder = false;
                switch (_pyramidMode)
                {
                    case PyramidMode.Giza:
                        deckType = DeckType.PyramidGizaTableau;
                        break;
                    case PyramidMode.Seven:
                        deckType = DeckType.PyramidSevenTableau;
                        break;
                }
            }

            base.SetDecksPositions(deckType, decks, yOffset, isLandscape, needMirrorX, keepOrder);
        }

        /// <summary>
        /// Set deck position.
        /// </summary>
        public override void SetSingleDeckPosition(DeckType deckType, Deck deck, float yOffset, bool isLandscape, bool needMirrorX = false)
        {
            // Seven mode uses its own stock and waste layouts. This runs before mirroring so that
            // the mirror swap below sees the Seven types.
            if (_pyramidMode == PyramidMode.Seven)
            {
                if (deckType == DeckType.ExtraDeal)
                {
                    deckType = DeckType.PyramidExtraDealSeven;
                }

                if (deckType == DeckType.Waste)
                {
                    deckType = DeckType.PyramidWasteSeven;
                }
            }

            // When mirrored, the stock and waste layouts trade places in both the plain and the
            // Seven variants. Example: in Seven mode, a mirrored ExtraDeal becomes
            // PyramidExtraDealSeven and then PyramidWasteSeven. The else branches keep a swapped
            // type from being swapped back.
            if (needMirrorX)
            {
                if (deckType == DeckType.ExtraDeal)
                {
                    deckType = DeckType.Waste;
                }
                else
                {
                    if (deckType == DeckType.Waste)
                    {
                        deckType = DeckType.ExtraDeal;
                    }
                }

                if (deckType == DeckType.PyramidExtraDealSeven)
                {
                    deckType = DeckType.PyramidWasteSeven;
                }
                else
                {
                    if (deckType == DeckType.PyramidWasteSeven)
                    {
                        deckType = DeckType.PyramidExtraDealSeven;
                    }
                }
            }

            // needMirrorX still goes to the base call after the types have been swapped.
            base.SetSingleDeckPosition(deckType, deck, yOffset, isLandscape, needMirrorX);
        }

        #endregion Public method
    }
}
