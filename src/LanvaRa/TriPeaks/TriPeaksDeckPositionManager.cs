/*
 * Positions TriPeaks decks from inspector-edited layouts, grouped first by layout mode and then by
 * deck level. SetTriPeaksLayoutMode picks the mode. SetDecksPositions then finds the first layout
 * entry with that mode and hands each deck, one at a time, to SetUpDecks together with the layout
 * param at that deck's index within its level. The nested serializable classes let these lists be
 * edited in the inspector.
 */
using System;
using System.Collections.Generic;
using LanvaRa.Common;
using UnityEngine;
using Constants = LanvaRa.TriPeaks.TriPeaksConstants;

namespace LanvaRa.TriPeaks
{
    public class TriPeaksDeckPositionManager : DeckPositionManager
    {
        #region Constants

        [Serializable]
        protected class TriPeaksDeckLayoutParam
        {
            [SerializeField]
            private TriPeaksLayoutMode _triPeaksLayoutMode;
            
            [SerializeField]
            private List<TriPeaksDeckLevel> _triPeaksDeckLevel;
            
            public TriPeaksLayoutMode TriPeaksLayoutMode => _triPeaksLayoutMode;
            public List<TriPeaksDeckLevel> TriPeaksDeckLevel => _triPeaksDeckLevel;
        }

        [Serializable]
        protected class TriPeaksDeckLevel
        {
            [SerializeField]
            private int _level;
            
            [SerializeField]
            private List<DeckLayoutParam> _deckLayoutParams;

            public int Level => _level;
            public List<DeckLayoutParam> DeckLayoutParams => _deckLayoutParams;
        }

        #endregion

        [SerializeField]
        private List<TriPeaksDeckLayoutParam> _triPeaksDeckLayoutParam;

        /// <summary>
        /// Holds the enum's default value until SetTriPeaksLayoutMode is called.
        /// </summary>
        private TriPeaksLayoutMode _triPeaksLayoutMode;

        #region Public Methods

        public void SetTriPeaksLayoutMode(TriPeaksLayoutMode triPeaksLayoutMode)
        {
            _triPeaksLayoutMode = triPeaksLayoutMode;
        }

        public override void SetDecksPositions(DeckType deckType, List<Deck> decks, float yOffset, bool isLandscape,
            bool needMirrorX = false, bool keepOrder = false)
        {
            TriPeaksDeckLayoutParam triPeaksDeckLayoutParam= null;
            for (int i = 0; i < _triPeaksDeckLayoutParam.Count; i++)
            {
                if (_triPeaksLayoutMode == _triPeaksDeckLayoutParam[i].TriPeaksLayoutMode)
                {
                    triPeaksDeckLayoutParam = _triPeaksDeckLayoutParam[i];
                    break;
                }
            }

            // When no layout matches the current mode, no deck is moved.
            if (triPeaksDeckLayoutParam != null)
            {
                // Worked example: decks with levels 0,0,0,1,1 use params 0,1,2 of level 0 and then
                // params 0,1 of level 1. The index restarts whenever a deck's level differs from
                // the previous one, so decks of one level must be adjacent; a level that appears
                // again later starts over at param 0.
                int level = -1;
                int ind = 0;
                for (int i = 0; i < decks.Count; i++)
                {
                    // Every element must be a TriPeaksDeck, or this cast throws.
                    TriPeaksDeck deck = (TriPeaksDeck)decks[i];
                    if (level != deck.Level)
                    {
                        ind = 0;
                        level = deck.Level;
                    }

                    TriPeaksDeckLevel triPeaksDeckLevel = null;
                    for (int j = 0; j < triPeaksDeckLayoutParam.TriPeaksDeckLevel.Count; j++)
                    {
                        if (level == triPeaksDeckLayoutParam.TriPeaksDeckLevel[j].Level)
                        {
                            triPeaksDeckLevel = triPeaksDeckLayoutParam.TriPeaksDeckLevel[j];
                            break;
                        }
                    }

                    // A deck whose level has no entry is skipped without advancing ind. Each
                    // level's DeckLayoutParams needs at least as many entries as that level has
                    // decks in the run.
                    if (triPeaksDeckLevel != null)
                    {
                        List<Deck> buf = new List<Deck>(1);
                        buf.Add(deck);

                        SetUpDecks(triPeaksDeckLevel.DeckLayoutParams[ind], buf, yOffset, isLandscape, needMirrorX, keepOrder);

                        ind++;
                    }
                }
            }
        }

        #endregion
    }
}
