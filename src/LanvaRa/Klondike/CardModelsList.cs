/*
 * Wraps a list of card models so Unity can serialize it as one field; the list is held by
 * reference, not copied.
 */
using System;
using System.Collections.Generic;
using LanvaRa.Common;
using UnityEngine;

namespace LanvaRa.Klondike
{
    [Serializable]
    public class CardModelsList
    {
        [SerializeField] private List<CardModel> _cardModelList;

        public CardModelsList()
        {
        }
        
        /// <summary>
        /// Keeps the caller's list itself, so later changes through either side are shared.
        /// </summary>
        public CardModelsList(List<CardModel> cardModelList)
        {
            _cardModelList = cardModelList;
        }

        public List<CardModel> CardModelList { get { return _cardModelList; } }

        /// <summary>
        /// Appends the given models in order; the parameterless constructor leaves _cardModelList
        /// unset, so this needs a list from the other constructor or from deserialization.
        /// </summary>
        public void AddList(List<CardModel> cardModelList)
        {
            for (var i = 0; i < cardModelList.Count; i++)
            {
                _cardModelList.Add(cardModelList[i]);
            }
        }
    }
}
