/*
 * Builds and owns the card objects for a game. CreateCards turns a list of encoded card indices
 * into Card instances, each with a face and a back, parents them under the given deck and
 * registers them by id. The engine then uses the same list and id lookup for queries (GetCard,
 * IsCardMove), for bulk actions such as resetting each card's deck or cancelling drags, and for
 * live restyling when the face or back setting changes. Face and back choices are read from the
 * current game settings at the time of each call.
 */
using System.Collections.Generic;

using UnityEngine;

namespace LanvaRa.Common
{
  public class CardCreator : MonoBehaviour
  {
    [SerializeField] private Card _cardPrefab;
    [SerializeField] private List<CardDeck> _cardDecks;
    [SerializeField] private BackView _cardBackPrefab;
    [SerializeField] private List<Sprite> _cardBackSprites;

    /// <summary>
    /// Every card created by the last CreateCards call, in creation order; the dictionary below
    /// holds the same cards keyed by CardId.
    /// </summary>
    private readonly List<Card> _allCards = new List<Card>();
    private readonly Dictionary<int, Card> _cardsDictionary = new Dictionary<int, Card>();
    /// <summary>
    /// Deck passed to the last CreateCards call; CardToStartDeck reassigns every card to it.
    /// </summary>
    private Deck _startDeck;
    [SerializeField] private bool _isAddOverlay;
    [SerializeField] private GameObject _overlayPrefab;


    public void CreateCards(CardEngine cardEngine, Deck deck, List<int> cardsOrders, SuitCountMode suitCountMode)
    {
      // Deck updates are suspended while cards are destroyed and added and re-enabled at the end,
      // so decks are not refreshed once per card.
      Deck.UpdatesDisabled = true;

      // A second call replaces the previous set: old cards are detached from their deck before
      // destruction, then both collections are emptied so ids can start again from zero.
      if (_allCards.Count > 0)
      {
        for (int i = 0; i < _allCards.Count; i++)
        {
          Card card = _allCards[i];
          card.Deck = null;
          Destroy(card.gameObject);
        }

        _allCards.Clear();
        _cardsDictionary.Clear();
      }

      _startDeck = deck;
      CardDeck cardDeck = _cardDecks[(int)GameSettings.CardFace];
      List<CardFace> cardFacePrefabs = cardDeck.Prefabs;
      CardSprites cardSprites = cardDeck.Sprites;
      Sprite cardBackSprite = _cardBackSprites[(int)Pyramid.PyramidGameSettings.CardBack];
      for (int i = 0; i < cardsOrders.Count; i++)
      {
        Card card = Instantiate(_cardPrefab);
        // Each entry encodes suit and rank as suit * TotalRanksCount + rank, after the suit-count
        // remap; e.g. with R ranks per suit, entry 2R + 5 gives suit value 2 and Number 5.
        int index = cardsOrders[i];
        index = ChangeIndexWithSuitCount(suitCountMode, index);
        CardSuit suit = (CardSuit)(index / Card.TotalRanksCount);
        int number = index % Card.TotalRanksCount;
        card.Number = number;
        card.Suit = suit;

        card.name = string.Format("{0}{1}", card.Suit, card.Rank);
        card.Deck = deck;
        card.ICardBehaviour = cardEngine;
        // The id is the card's position in cardsOrders, not its encoded value, so ids are unique
        // and the dictionary Add below cannot collide even when the list repeats a card.
        card.CardId = i;
        ChangeCardFace(card, cardFacePrefabs, cardSprites, _isAddOverlay, _overlayPrefab);
        CreateCardBack(card, cardBackSprite);
        card.SetSide(true);
        card.IsVisible = true;
        card.transform.SetParent(deck.transform);
        card.transform.position = Constants.Vector3Consts.Zero;
        _allCards.Add(card);
        _cardsDictionary.Add(card.CardId, card);
      }

      Deck.UpdatesDisabled = false;
    }

    public static void ChangeCardFace(Card card, List<CardFace> prefabs, CardSprites sprites, bool isAddOverlay, GameObject overlayPrefab)
    {
      // The face prefab is picked by rank alone, and Setup applies the suit and sprites; a new
      // face object is created on every call, including restyling.
      var cardFace = Instantiate(prefabs[(int)card.Rank]);

      if (isAddOverlay)
      {
        GameObject cardOverlay = Instantiate(overlayPrefab, cardFace.transform);
        cardFace.Overlay = cardOverlay;
      }
      cardFace.name = "Face";
      card.Face = cardFace;
      cardFace.Setup(card.Suit, card.Rank, sprites, card.SortingOrder + Constants.Solitaire.FaceSortingOrder);
      card.SetSide(card.IsFaceDown);
    }


    public Card GetCard(CardModel cardModel)
    {
      Card card;
      // TryGetValue leaves card null when no card has this id, so callers get null rather than an
      // exception.
      _cardsDictionary.TryGetValue(cardModel.Id, out card);
      return card;
    }

    public void CardToStartDeck()
    {
      for (int i = 0; i < _allCards.Count; i++)
      {
        _allCards[i].Deck = _startDeck;
      }
    }

    public void CancelDragCardAtWin()
    {
      for (int i = 0; i < _allCards.Count; i++)
      {
        _allCards[i].CancelDragAtWin();
      }
    }

    public bool IsCardMove()
    {
      for (int i = 0; i < _allCards.Count; i++)
      {
        if (_allCards[i].IsMoving)
        {
          return true;
        }
      }

      return false;
    }

    public void HandleChangeCardFace()
    {
      CardDeck cardDeck = _cardDecks[(int)GameSettings.CardFace];
      List<CardFace> cardFacePrefabs = cardDeck.Prefabs;
      CardSprites cardSprites = cardDeck.Sprites;
      for (int i = 0; i < _allCards.Count; i++)
      {
        ChangeCardFace(_allCards[i], cardFacePrefabs, cardSprites, _isAddOverlay, _overlayPrefab);
      }

      // Runs once, after every face has been replaced, so assets no longer referenced can be
      // unloaded.
      Resources.UnloadUnusedAssets();
      System.GC.Collect();
    }

    public void HandleChangeCardBack()
    {
      Sprite cardBackSprite = _cardBackSprites[(int)Pyramid.PyramidGameSettings.CardBack];
      for (int i = 0; i < _allCards.Count; i++)
      {
        ChangeCardBack(_allCards[i], cardBackSprite);
      }
    }

    private void CreateCardBack(Card card, Sprite sprite)
    {
      var cardBackView = Instantiate(_cardBackPrefab);
      cardBackView.name = "Back";
      cardBackView.Setup(sprite);
      // SetParent keeps the world position, so the local position is then reset to the prefab's
      // own local offset.
      cardBackView.transform.SetParent(card.Basis.transform);
      cardBackView.transform.localPosition = _cardBackPrefab.transform.localPosition;
      card.BackView = cardBackView;
    }

    private void ChangeCardBack(Card card, Sprite sprite)
    {
      // Reuses the back made in CreateCardBack and only swaps its sprite.
      BackView cardBackView = card.BackView;
      cardBackView.Setup(sprite);
    }

    /// <summary>
    /// Remaps an encoded index so fewer distinct suits appear while the rank is kept; FourSuit
    /// returns it unchanged.
    /// </summary>
    private int ChangeIndexWithSuitCount(SuitCountMode suitCountMode, int index)
    {
      switch (suitCountMode)
      {
        case SuitCountMode.OneSuit:
          // Strips the suit part, leaving the rank, then places the card in suit value 3; e.g.
          // with R ranks, index R + 4 becomes 3R + 4.
          index -= (index / Card.TotalRanksCount) * Card.TotalRanksCount;
          index += 3 * Card.TotalRanksCount;
          break;
        case SuitCountMode.TwoSuit:
          CardSuit suit = (CardSuit)(index / Card.TotalRanksCount);
          CardRank rank = (CardRank)(index % Card.TotalRanksCount);
          // Diamonds fold into Hearts and Clubs into Spades, so only two suits remain; other suits
          // pass through unchanged.
          if (suit == CardSuit.Diamonds)
          {
            suit = CardSuit.Hearts;
          }

          if (suit == CardSuit.Clubs)
          {
            suit = CardSuit.Spades;
          }

          index = (int)suit * Card.TotalRanksCount + (int)rank;
          break;
        case SuitCountMode.FourSuit:
          break;
      }

      return index;
    }
  }
}
