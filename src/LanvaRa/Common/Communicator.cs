/*
 * Routes UI, input and game events between the card engine, the HUD, the camera's background and
 * touch input, so none of them refer to each other directly. The constructor finds the engine,
 * background and touch handlers by searching the scene. Init supplies the HUD handler and repeats
 * that search, which picks up objects that appeared since construction. Most calls forward to one
 * handler, while a few fan out to two, such as score and timer updates that reach both the engine
 * and the HUD.
 */
using LanvaRa.Klondike;

using System;

using UnityEngine;


namespace LanvaRa.Common
{
	public class Communicator
	{
		private ICardEngine _iCardEngine;
		private IHUDHandledEvents _iHUDHandleEvents;
		private IBackgroundHandledEvents _iBackgroundHandledEvents;
		private ITouchInputHandledEvents _iTouchInputHandledEvents;

		public Communicator()
		{
			FindObjects();
		}

		public void Init(IHUDHandledEvents iHUDHandleEvents)
		{
			_iHUDHandleEvents = iHUDHandleEvents;
			
			FindObjects();
		}

		/// <summary>
		/// TouchDown, orientation changes, statistics saving, UI-ready and banner-size changes do
		/// nothing when no card engine was found; the other engine calls need it present.
		/// </summary>
		public void TouchDown()
		{
			if (_iCardEngine != null)
			{
				_iCardEngine.HandleTouchDown();
			}
		}

		/// <summary>
		/// The background is notified too, and each side is skipped on its own if it is missing.
		/// </summary>
		public void ChangeOrientation(bool isLandscape)
		{
			if (_iCardEngine != null)
			{
				_iCardEngine.HandleChangeOrientation(isLandscape);
			}

			if (_iBackgroundHandledEvents != null)
			{
				_iBackgroundHandledEvents.HandleChangeOrientation();
			}
		}

		public void Hint()
		{
			_iCardEngine.HandleHint();
		}
		
		public void TrySaveStatistics()
		{
			if (_iCardEngine != null)
			{
				_iCardEngine.TrySaveStatistics();
			}
		}

		public void Undo()
		{
			_iCardEngine.HandleUndo();
		}

		public void CardHighlight()
		{
			_iCardEngine.HandleCardHighlight();
		}
		
		/// <summary>
		/// Pausing reaches both the engine and touch input.
		/// </summary>
		public void Pause(bool isPause)
		{
			_iCardEngine.HandlePause(isPause);
			_iTouchInputHandledEvents.HandlePause(isPause);
		}
		
		public void Play(DealType dealType)
		{
			_iCardEngine.HandlePlay(dealType);
		}

		public void PlayDailyDeal(DailyDeal dailyDeal)
		{
			_iCardEngine.HandlePlayDailyDeal(dailyDeal);
		}
		
		public void PlayWinningDeal(DailyData dailyData)
		{
			_iCardEngine.HandlePlayWinningDeal(dailyData);
		}

		public void Redo()
		{
			_iCardEngine.HandleRedo();
		}

		public void UIReady()
		{
			if (_iCardEngine != null)
			{
				_iCardEngine.HandleUIReady();
			}
		}
		
		/// <summary>
		/// The engine sees the new score before the HUD displays it.
		/// </summary>
		public void ChangeScores(int score)
		{
			_iCardEngine.HandleChangeScores(score);
			_iHUDHandleEvents.HandleScoreValueChanged(score);
		}

		public void TimerUpdated(float value)
		{
			_iCardEngine.HandleTimerUpdated(value);
			_iHUDHandleEvents.HandleTimerValueChanged(value);
		}

		public void SetAnimation()
		{
			_iCardEngine.HandleSetAnimation();
		}
		
		public void LeftHanded()
		{
			_iCardEngine.HandleLeftHanded();
			_iHUDHandleEvents.HandleLeftHanded();
		}
		
		public void TouchTimePassed()
		{
			_iCardEngine.HandleTouchTimePassed();
		}
		
		public void ChangeAutoHintsOn()
		{
			_iCardEngine.HandleChangeAutoHintsOn();
		}
		
		/// <summary>
		/// HUD calls such as this one need Init to have run, because the HUD handler is only set
		/// there.
		/// </summary>
		public void ChangeGameState(GameState state)
		{
			_iHUDHandleEvents.HandleGameStateChanged(state);
		}

		public void ChangeBackgroundType()
		{
			_iBackgroundHandledEvents.HandleChangeBackgroundType();
		}

		public void StopSplashAnim(Action done)
		{
			_iBackgroundHandledEvents.HandleStopSplashAnim(done);
		}

		public void BackgroundClicked()
		{
			_iHUDHandleEvents.HandleBackgroundClicked();
		}
		
		public void MovesCountChanged(int moves)
		{
			_iHUDHandleEvents.HandleMovesCountChanged(moves);
		}
		
		public void StartCheckTouchTime(float waitTime)
		{
			_iTouchInputHandledEvents.HandleStartCheckTouchTime(waitTime);
		}
		
		public void StopCheckTouchTime()
		{
			_iTouchInputHandledEvents.HandleStopCheckTouchTime();
		}
		
		public void ChangeTimeMoves()
		{
			_iHUDHandleEvents.HandleTimeMovesChanged();
		}

		public void StartPreviousGame()
		{
			_iHUDHandleEvents.HandleStartPreviousGame();
		}

		public void ChangeCardFace()
		{
			_iCardEngine.HandleChangeCardFace();
		}

		public void ChangeCardBack()
		{
			_iCardEngine.HandleChangeCardBack();
		}
		
		public void ChangeBannerSize(float bannerSize)
		{
			if (_iCardEngine != null)
			{
				_iCardEngine.HandleChangeBannerSize(bannerSize);
			}
		}
		
		public void ShowHintText(params object[] parameters)
		{
			_iHUDHandleEvents.HandleShowHintText(parameters);
		}

		public void ShowDailyDealHint(params object[] parameters)
		{
			_iHUDHandleEvents.HandleShowDailyDealHint(parameters);
		}

		public void ShowWinWindow(params object[] parameters)
		{
			_iHUDHandleEvents.HandleShowWinWindow(parameters);
		}

		public void CloseWinWindow()
		{
			_iCardEngine.HandleCloseWinWindow();
		}

		public void ShowAutocompletePrompt(Action<bool> done)
		{
			_iHUDHandleEvents.HandleShowAutocompletePrompt(done);
		}

		public void ClickOnDealerInIdle()
		{
			_iHUDHandleEvents.HandleClickOnDealerInIdle();
		}

		/// <summary>
		/// FindObjectOfType returns the first active instance or null, and the background is looked
		/// up under the main camera, so a scene without these objects leaves the matching fields
		/// null.
		/// </summary>
		private void FindObjects()
		{
			_iCardEngine = UnityEngine.Object.FindObjectOfType<CardEngine>();
			_iBackgroundHandledEvents = Camera.main.GetComponentInChildren<BackgroundBehaviour>();
			_iTouchInputHandledEvents = UnityEngine.Object.FindObjectOfType<TouchInput>();
		}
	}
}
