/*
 * Base controller for a solitaire-style game: it creates tableau and foundation decks, gets cards
 * from CardCreator, and moves the game state through dealing, play, undo/redo, hints and winning,
 * while subclasses supply rules through the virtual Do hooks. UI and input reach it through the
 * Handle methods; HandleUIReady must run first, since layout changes are dropped until it sets
 * _uiReady. Deals and orientation changes run as coroutines that wait while IsCardAnimated is set,
 * and Deck.UpdatesDisabled brackets bulk card moves. A win's statistics are written once, on
 * animation completion, TrySaveStatistics or destruction.
 */
using System.Collections;
using System.Collections.Generic;

using LanvaRa.Klondike;
using LanvaRa.Pyramid;
using UnityEngine;

using Random = UnityEngine.Random;

namespace LanvaRa.Common
{
  [RequireComponent(typeof(TouchInput), typeof(Timer), typeof(DeckPositionManager))]
  public abstract class CardEngine : MonoBehaviour, ICardEngine, ICardBehaviour, IDeckClick
  {
    [Header("Common")]
    [SerializeField] protected CameraFit _cameraFit;
    [SerializeField] private Transform _dragContainer;
    [SerializeField] protected List<int> _previousDealCardsOrder;
    [SerializeField] protected SpriteRenderer _hintHighlight;

    [SerializeField] protected float _playStackVerticalSpace = -0.5f;
    [SerializeField] protected float _playMinVerticalSpace = 0.001f;
    [SerializeField] protected float _bottomStackOffset = 0.3f;
    [SerializeField] protected CardCreator _cardCreator;
    [SerializeField] protected Deck _deckPrefab;

    [SerializeField] protected DeckPositionManager _deckPositionManager;
    [SerializeField] protected Deck _dealer;
    [SerializeField] private Deck _foundationPrefab;
    [SerializeField] private int _foundationCellsCount = 4;

    [Header("Appereance")]
    [SerializeField] protected Timer _timer;
    [SerializeField] private int _tableauCellsCount = 8;
    [SerializeField] protected WinAnimationsManager _winAnimationManager;

    private GameState _state;
    /// <summary>
    /// Static, so the flag is shared by all engine instances; each deal clears it.
    /// </summary>
    protected static bool _isAutocompleteRunning;
    protected readonly List<Deck> _tableauCells = new List<Deck>();
    protected readonly List<Deck> _foundationCells = new List<Deck>();
    /// <summary>
    /// Every deck created by CreateCells, foundation and tableau alike; FindClosestDeck and
    /// GatherAllCards walk this list.
    /// </summary>
    protected readonly List<Deck> _allDecks = new List<Deck>();
    protected DealType _dealType;
    protected Mover _mover;
    private bool _uiReady;
    protected ScoreSystem _scoreSystem = new ScoreSystem();
    protected MovesCount _movesCount = new MovesCount();
    private float _bannerSize;
    /// <summary>
    /// Undo count captured at the moment of winning, so that count is what gets recorded.
    /// </summary>
    private int _undoCount;
    /// <summary>
    /// Set on a win and cleared once statistics are written, so the win is recorded once across
    /// HandleWinAnimationComplete, TrySaveStatistics and OnDestroy.
    /// </summary>
    private bool _needSaveStats;

    public static bool AnimationDisabled { get; protected set; }
    public Transform DragContainer
    {
      get
      {
        return _dragContainer;
      }
    }
    public static bool IsAutocompleteRunning
    {
      get
      {
        return _isAutocompleteRunning;
      }
    }
    public static bool IsCardAnimated
    {
      get;
      set;
    }
    public GameState State
    {
      get
      {
        return _state;
      }

      // Every assignment, even of the same state, is forwarded to the communicator.
      protected set
      {
        _state = value;
        ServiceManager.Communicator.ChangeGameState(_state);
      }
    }

    public float YStartPoint
    {
      get
      {
        // Banner height is a fraction of the visible height plus a fixed offset; e.g. height 10
        // and banner size 0.1 give 1 + BannerWorldOffset, and the start point is 5 minus that,
        // measured from the view centre.
        float bannerOffset = (_cameraFit.SizeInUnits.y * _bannerSize) + Constants.UI.BannerWorldOffset;
        return (_cameraFit.SizeInUnits.y / 2) - bannerOffset;
      }
    }

    private void Awake()
    {
      _mover = new Mover(this);

      // Lets subclasses pick up the animation setting before any deal starts.
      HandleSetAnimation();
    }

    private void Start()
    {
      _cameraFit.Init();
    }

    private void OnDestroy()
    {
      // The ServiceManager check skips writing statistics when the singleton no longer exists.
      if (_needSaveStats && SingletonMonoBehaviour<ServiceManager>.Instantiated)
      {
        _needSaveStats = false;
        UpdateWinStatistics();
      }
    }

    public virtual void UpdateDragContainerPosition(Card card, Vector3 position, bool checkHighlight)
    {
      _dragContainer.position = position;
    }

    public bool CardDrag(Card card, Deck targetDeck)
    {
      // Dropping on the card's own deck never reaches the subclass rule and counts as no move.
      if (card.Deck == targetDeck)
      {
        return false;
      }

      return DoCardDrag(card, targetDeck);
    }

    public Deck FindClosestDeck(Card card, Deck deck, int indexInDeck)
    {
      // The reference point is the card beneath the dragged one, or the deck origin for the bottom
      // card, so another deck wins only if it is nearer than where the card came from.
      Vector2 point = indexInDeck == 0 ? new Vector2(deck.transform.position.x, deck.transform.position.y)
                                             : new Vector2(deck.GetCardAtIndex(indexInDeck - 1).transform.position.x, deck.GetCardAtIndex(indexInDeck - 1).transform.position.y);
      float sqrMagnitude = Vector2.SqrMagnitude(new Vector2(card.transform.position.x - point.x, card.transform.position.y - point.y));
      Deck closest = null;
      for (int i = 0; i < _allDecks.Count; i++)
      {
        if (_allDecks[i] != deck)
        {
          point = _allDecks[i].HasCards ? new Vector2(_allDecks[i].TopCard.transform.position.x, _allDecks[i].TopCard.transform.position.y)
                                            : new Vector2(_allDecks[i].transform.position.x, _allDecks[i].transform.position.y);
          // Horizontal distance is doubled before the squared test against 4; e.g. dx 0.5 and dy 1
          // give 1 + 1 = 2 and qualify, while dx 1.1 alone gives 4.84 and does not. Null is
          // returned when no deck qualifies.
          float newSqrMagnitude = Vector2.SqrMagnitude(new Vector2((card.transform.position.x - point.x) * 2f, card.transform.position.y - point.y));
          if (newSqrMagnitude < 4 && newSqrMagnitude < sqrMagnitude)
          {
            closest = _allDecks[i];
            sqrMagnitude = newSqrMagnitude;
          }
        }
      }

      return closest;
    }

    public virtual Deck OnDragEnd(Card card)
    {
      return null;
    }

    public Card GetCard(CardModel cardModel)
    {
      return _cardCreator.GetCard(cardModel);
    }

    public Deck GetEmptyFoundationDeck(int skipCount = 0)
    {
      Deck deck = null;
      for (int i = 0; i < _foundationCells.Count; i++)
      {
        if (_foundationCells[i].CardsCount == 0)
        {
          if (skipCount == 0)
          {
            deck = _foundationCells[i];
            break;
          }

          skipCount--;
        }
      }

      return deck;
    }

    public Deck GetLastFullFoundationDeck()
    {
      Deck deck = null;
      // Searches from the last foundation backwards, so the highest-index non-empty foundation is
      // returned, or null if all are empty.
      for (int i = _foundationCells.Count - 1; i >= 0; i--)
      {
        if (_foundationCells[i].CardsCount > 0)
        {
          deck = _foundationCells[i];
          break;
        }
      }

      return deck;
    }

    public virtual void OnClick(Card card)
    {
    }

    public virtual void OnClickAtNotDragable(Card card)
    {
    }

    public virtual void OnDeckClick(Deck deck)
    {
    }

    public virtual void SaveGameCardState(bool forTest = false)
    {
    }

    public virtual Deck GetDeck(DeckModel deckModel)
    {
      return null;
    }

    protected virtual void DoStart()
    {
    }

    protected virtual void DoChangeOrientation(bool isLandscape)
    {
    }

    protected virtual SuitCountMode GetSuitCountMode()
    {
      return SuitCountMode.FourSuit;
    }

    protected virtual void DoBeforeDeal(DealType dealType)
    {
    }

    protected virtual void DoBeforeDeal(DealType dealType, DailyDeal dailyDeal)
    {
    }

    protected virtual IEnumerator DoDealRoutine(DealType dealType)
    {
      yield break;
    }

    protected virtual IEnumerator DoDealRoutine(DealType dealType, DailyDeal dailyDeal, DailyData winningData)
    {
      yield break;
    }

    protected virtual bool DoCardDrag(Card card, Deck targetDeck)
    {
      return false;
    }

    /// <summary>
    /// Each deck is registered both in the given list and in _allDecks; Index is its position
    /// within this call only.
    /// </summary>
    protected void CreateCells(int count, Deck prefab, float spacerY, int maxCards, DeckType type, List<Deck> listToAdd)
    {
      for (int i = 0; i < count; i++)
      {
        Deck deck = Instantiate(prefab);
        deck.CardSpacerY = spacerY;
        deck.MaxCardsSpace = maxCards;
        deck.transform.parent = transform;
        deck.Type = type;
        deck.Index = i;
        deck.name = string.Format("{0}{1}", deck.Type, i);
        listToAdd.Add(deck);
        _allDecks.Add(deck);
      }
    }

    protected virtual void UpdateDecks()
    {
    }

    protected virtual bool CanUndo()
    {
      return true;
    }

    protected virtual void DoUndo(Move move)
    {
    }

    protected virtual void DoRedo(Move move)
    {
    }

    protected virtual void CancelHints()
    {
    }

    protected virtual void ShowHint()
    {
    }

    protected void Win()
    {
      GameSettings.WinCount++;
      ServiceManager.RateController.LogRateEvent();
      if (!ServiceManager.RateController.RateShouldPromtForRating)
      {
        ServiceManager.InterstitialAdsController.PreloadInterstitialAd();
      }

      // The snapshot and flag are set before the win coroutine starts, so statistics can still be
      // written if the scene ends mid-animation.
      _undoCount = _mover.UndoCount;
      _needSaveStats = true;
      StartCoroutine(WinRoutine());
    }

    protected void HandleWinAnimationComplete()
    {
      State = GameState.Win;
      DoWinAnimationComplete();
      UpdateWinStatistics();
      _needSaveStats = false;
      CancelHints();
    }

    protected void CardToStartDeck()
    {
      _cardCreator.CardToStartDeck();
    }

    private void UpdateWinStatistics()
    {
      // Daily deals never update win statistics; a restart keeps the previous deal type, so
      // restarting a daily deal stays excluded.
      if (_dealType != DealType.DailyDeal)
      {
        ServiceManager.StatisticsManager.UpdateWin(_scoreSystem.Score, _timer.ElapsedTime, _movesCount.Moves, _undoCount);
      }
    }

    private bool TryPlayPrevious()
    {
      if (RestoreGameCardState())
      {
        State = GameState.Playing;
        return true;
      }

      return false;
    }

    private void Deal(DealType dealType, DailyDeal dailyDeal, DailyData winningData)
    {
      // A deal request is ignored while one is running or any win phase is active;
      // HandleCloseWinWindow returns the state to Idle so the next deal can start.
      if (State == GameState.Dealing || State == GameState.WaitWinAnimation || State == GameState.PlayWinAnimation || State == GameState.Win)
      {
        return;
      }

      DoBeforeDeal(dealType, dailyDeal);

      State = GameState.Dealing;
      CancelHints();
      StartCoroutine(DealRoutine(dealType, dailyDeal, winningData));
    }

    private IEnumerator DealRoutine(DealType dealType, DailyDeal dailyDeal, DailyData winningData)
    {
      // Restart keeps _dealType from the earlier deal so statistics and subclass rules still see
      // the original type.
      if (dealType != DealType.Restart)
      {
        _dealType = dealType;
      }

      // A realtime wait is unaffected by HandlePause setting timeScale to 0, unlike the scaled
      // wait below.
      yield return new WaitForSecondsRealtime(0.45f);
      while (IsCardAnimated)
      {
        yield return null;
      }

      // The extra pause happens only when cards were actually collected and animation is on.
      if (GatherAllCards() && !AnimationDisabled)
      {
        yield return new WaitForSeconds(0.25f);
      }

      AudioPlayer.PlaySound("Shuffle");
      _timer.Stop();
      _timer.Reset();
      _movesCount.Reset();
      // Clears animation, undo history, moves and autocomplete so nothing from the old game
      // carries into the new deal.
      IsCardAnimated = false;
      _mover.ClearHistory();
      _isAutocompleteRunning = false;

      yield return StartCoroutine(DoDealRoutine(dealType, dailyDeal, winningData));
      State = GameState.Playing;
    }

    private bool GatherAllCards()
    {
      int decksCount = _allDecks.Count;
      Deck.UpdatesDisabled = true;
      bool isWorkNeed = false;
      for (int i = 0; i < decksCount; i++)
      {
        Deck deck = _allDecks[i];
        int count = deck.CardsCount;
        // Moves every card of each deck into the dealer; the dealer is refreshed once afterwards
        // rather than per card.
        deck.Draw(_dealer, count, true, false);
        if (count > 0)
        {
          isWorkNeed = true;
        }
      }

      Deck.UpdatesDisabled = false;

      _dealer.UpdateCards(false);
      _dealer.MakeAllCardsDragable(false);
      return isWorkNeed;
    }

    public void HandleUIReady()
    {
      _uiReady = true;
      _timer.Reset();
      _movesCount.Reset();
      // Foundations are optional: a zero count or missing prefab skips them and leaves
      // _foundationCells empty, which the layout routine tolerates.
      if (_foundationCellsCount > 0 && _foundationPrefab != null)
      {
        CreateCells(_foundationCellsCount, _foundationPrefab, _playMinVerticalSpace, Constants.Solitaire.DefaultMaxCards, DeckType.Foundation, _foundationCells);
      }

      // Cells must exist before DoStart and card creation; the cards are created inside the dealer
      // in the stored order.
      CreateCells(_tableauCellsCount, _deckPrefab, _playStackVerticalSpace, 20, DeckType.Tableau, _tableauCells);
      DoStart();
      SuitCountMode suitCountMode = GetSuitCountMode();
      _cardCreator.CreateCards(this, _dealer, _previousDealCardsOrder, suitCountMode);
      _dealer.MakeAllCardsDragable(false);
      // Runs after _uiReady is set above, so this first layout is not dropped.
      HandleChangeOrientation(_cameraFit.IsLandscape);

      // A restored game goes straight to Playing; otherwise the dealer just shows its cards and
      // the state stays as it was until a deal.
      if (!TryPlayPrevious())
      {
        _dealer.UpdateCards(false);
      }
      else
      {
        ServiceManager.Communicator.StartPreviousGame();
      }
    }

    public void HandleChangeScores(int score)
    {
      DoChangeScores(score);
    }

    public void HandleTimerUpdated(float value)
    {
      DoTimerUpdated(value);

    }
    public void HandleSetAnimation()
    {
      DoSetAnimation();
    }

    public void HandleLeftHanded()
    {
      HandleChangeOrientation(_cameraFit.IsLandscape);
    }

    public void HandleTouchTimePassed()
    {
      DoTouchTimePassed();
    }

    public void HandleChangeAutoHintsOn()
    {
      DoChangeAutoHintsOn();
    }

    public void HandleChangeCardFace()
    {
      _cardCreator.HandleChangeCardFace();
    }

    public void HandleChangeCardBack()
    {
      _cardCreator.HandleChangeCardBack();
    }

    public void HandleChangeOrientation(bool isLandscape)
    {
      // Calls made before HandleUIReady are dropped, not queued.
      if (_uiReady)
      {
        StartCoroutine(ChangeOrientationRoutine(isLandscape));
        _winAnimationManager.ChangeOrientation();
      }
    }

    private IEnumerator ChangeOrientationRoutine(bool isLandscape)
    {
      while (IsCardAnimated)
      {
        yield return null;
      }

      Deck.UpdatesDisabled = true;
      bool leftHandedTableau = IsLeftHandedTableau();
      bool leftHandedFoundation = IsLeftHandedFoundation();
      if (_foundationCells != null && _foundationCells.Count > 0)
      {
        _deckPositionManager.SetDecksPositions(DeckType.Foundation, _foundationCells, YStartPoint, isLandscape, leftHandedFoundation, false);
      }

      if (_tableauCells != null && _tableauCells.Count > 0)
      {
        _deckPositionManager.SetDecksPositions(DeckType.Tableau, _tableauCells, YStartPoint, isLandscape, leftHandedTableau, true);
        SetMaxCards(_tableauCells);
      }

      Deck.UpdatesDisabled = false;
      DoChangeOrientation(isLandscape);
    }


    private void SetMaxCards(List<Deck> decks)
    {
      float heightStart = -_cameraFit.SizeInUnits.y / 2f;
      // Column space runs from the first deck down to near the bottom edge, minus
      // _bottomStackOffset; e.g. height 10 and deck at y 3 give |-5 + 0.98 - 3| = 7.02, minus 0.3
      // = 6.72. It reads decks[0], so the list must be non-empty, as the caller checks.
      float maxCards = Mathf.Abs(heightStart + 0.98f - decks[0].transform.position.y) - _bottomStackOffset;
      for (int i = 0; i < decks.Count; i++)
      {
        decks[i].MaxCardsSpace = maxCards;
      }
    }

    public void HandleTouchDown()
    {
      CancelHints();
      // The timer starts on the first touch during play, not at deal time.
      if (!_timer.IsRunning && State == GameState.Playing)
      {
        _timer.Run();
      }

      _winAnimationManager.Complete();
    }

    public void HandleHint()
    {
      if (State == GameState.Playing && !_isAutocompleteRunning && !IsCardAnimated && !Card.IsDragNow && !_cardCreator.IsCardMove())
      {
        ShowHint();
      }
    }

    public void HandleUndo()
    {
      // Undo is refused during autocomplete, animation, the win animation or a drag, or when the
      // subclass or the history disallows it.
      if (!CanUndo() || !_mover.HasHistory || _isAutocompleteRunning
        || IsCardAnimated || State == GameState.PlayWinAnimation || Card.IsDragNow)
      {
        return;
      }

      AudioPlayer.PlaySound("UndoMove");
      Move move = _mover.Undo();
      if (move != null)
      {
        StartCoroutine(WaitEndUndoAnimationRoutine(move));
      }
    }

    private IEnumerator WaitEndUndoAnimationRoutine(Move move)
    {
      while (IsCardAnimated)
      {
        yield return null;
      }

      // An undo counts as a move, and the subclass hook runs only after the undo animation
      // finishes.
      _movesCount.Moves++;
      DoUndo(move);
    }

    protected virtual bool RestoreGameCardState(bool fromTest = false)
    {
      return false;
    }

    public void HandleRedo()
    {
      // Unlike undo, redo checks only autocomplete and hands the result of Mover.Redo directly to
      // DoRedo.
      if (_isAutocompleteRunning)
      {
        return;
      }

      AudioPlayer.PlaySound("UndoMove");
      Move move = _mover.Redo();
      DoRedo(move);
    }

    public void HandleCardHighlight()
    {
      // Only tableau cards refresh their overlays; foundation and dealer cards are left as they
      // are.
      for (int decksCount = _tableauCells.Count, j = 0; j < decksCount; j++)
      {
        Deck deck = _tableauCells[j];
        for (int cardsCount = deck.CardsCount, k = 0; k < cardsCount; k++)
        {
          Card card = deck.GetCardAtIndex(k);
          card.SetUpOverlay();
        }
      }
    }

    public void HandlePause(bool isPause)
    {
      // Pausing freezes scaled time, so WaitForSeconds waits and scaled animations stall until
      // play resumes.
      Time.timeScale = isPause ? 0 : 1;
    }

    public void HandlePlay(DealType dealType)
    {
      Deal(dealType, null, null);
    }

    public void HandlePlayDailyDeal(DailyDeal dailyDeal)
    {
      Deal(DealType.DailyDeal, dailyDeal, null);
    }

    public void HandlePlayWinningDeal(DailyData dailyData)
    {
      Deal(DealType.Winning, null, dailyData);
    }

    public void HandleCloseWinWindow()
    {
      State = GameState.Idle;
    }

    protected virtual IEnumerator WinRoutine()
    {
      yield break;
    }

    protected virtual void DoWinAnimationComplete()
    {
    }

    public void HandleChangeBannerSize(float bannerSize)
    {
      _bannerSize = bannerSize;
    }

    protected virtual void DoChangeScores(int scores)
    {
    }

    protected virtual void DoTimerUpdated(float time)
    {
    }

    protected virtual void DoSetAnimation()
    {
    }

    protected virtual void DoTouchTimePassed()
    {
    }

    protected virtual void DoChangeAutoHintsOn()
    {
    }

    protected virtual bool IsLeftHandedTableau()
    {
      return false;
    }

    protected virtual bool IsLeftHandedFoundation()
    {
      return false;
    }

    public void TrySaveStatistics()
    {
      // Same guarded write as OnDestroy, so a call after statistics were already saved does
      // nothing.
      if (_needSaveStats && SingletonMonoBehaviour<ServiceManager>.Instantiated)
      {
        _needSaveStats = false;
        UpdateWinStatistics();
      }
    }
  }
}
