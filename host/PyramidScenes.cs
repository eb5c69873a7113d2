/*
 * Builds Pyramid's two scenes in code: Splash, registered at Scenes.Splash, and Game, registered
 * at Scenes.Game. Splash makes the statistics, achievement and leaderboard services, a camera, an
 * event system and a UI that holds only the splash window. Game creates no services of its own. It
 * builds its camera, event system, twelve windows, board and a daily deal manager. Windows fills
 * the window fields before FinishUi, and the toggle groups and hud panels are set up after it.
 * Engine creates the decks, stock signs, draw button and highlights, and places the piles from the
 * Layout JSON built by Pile.
 */
using System;
using System.Linq;
using LanvaRa.Common;
using LanvaRa.Pyramid;
using LanvaRa.Pyramid.UI;
using LanvaRa.UI;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
	/// <summary>Pyramid's splash scene and its game scene, as the Unity project held them.</summary>
	public static class PyramidScenes
	{
		public static void Register()
		{
			SceneManager.Register((int)Scenes.Splash, "Splash", Splash);
			SceneManager.Register((int)Scenes.Game, "Game", Game);
		}

		private static void Splash()
		{
			// Twelve achievement goals, six of them LessOrEqual with thresholds from 300 down to
			// 35, followed by four leaderboards.
			GameObject[] services = CommonScene.Services(CommonScene.Statistics<PyramidStatisticsManager>("Pyramid"), "pyramid", CommonScene.Goals(new[]
			{
				(PyramidConstants.Achievements.FirstWin, 1, ConditionType.GreaterOrEqual, false), (PyramidConstants.Achievements.Beginner, 10, ConditionType.GreaterOrEqual, true),
				(PyramidConstants.Achievements.Amateur, 50, ConditionType.GreaterOrEqual, true), (PyramidConstants.Achievements.Professional, 100, ConditionType.GreaterOrEqual, true),
				(PyramidConstants.Achievements.Expert, 500, ConditionType.GreaterOrEqual, true), (PyramidConstants.Achievements.QuickThinker, 300, ConditionType.LessOrEqual, false),
				(PyramidConstants.Achievements.FastAsLightning, 180, ConditionType.LessOrEqual, false), (PyramidConstants.Achievements.WarpSpeed, 90, ConditionType.LessOrEqual, false),
				(PyramidConstants.Achievements.StepByStep, 60, ConditionType.LessOrEqual, false), (PyramidConstants.Achievements.Competent, 45, ConditionType.LessOrEqual, false),
				(PyramidConstants.Achievements.MasterOfStrategy, 35, ConditionType.LessOrEqual, false), (PyramidConstants.Achievements.Share, 1, ConditionType.GreaterOrEqual, false),
			}, PyramidConstants.Leaderboards.HighScore, PyramidConstants.Leaderboards.TotalWins, PyramidConstants.Leaderboards.BestTime, PyramidConstants.Leaderboards.LeastMoves));
			GameObject camera = CommonScene.Camera<PyramidBackgroundBehaviour>(Enum.GetValues(typeof(BackgroundType)).Length);
			GameObject events = CommonScene.EventSystem();
			UIManagerNew ui = CommonScene.Ui(typeof(SplashScreenWindow));
			var splash = ui.GetComponentInChildren<SplashScreenWindow>(true);
			// One card-back sprite is loaded for each CardBackType member.
			SceneKit.Set(splash, "_cardBackSprites", SceneKit.Art("CardBack", Enum.GetValues(typeof(CardBackType)).Length));
			// The splash window waits 1.5 seconds, set through JSON.
			SceneKit.Values(splash, "{\"_splashScreenDelay\":1.5}");
			CommonScene.FinishUi(ui);
			SceneKit.Activate(services.Concat(new[] { camera, events, ui.gameObject, CommonScene.EntryPoint(ui) }).ToArray());
		}

		private static void Game()
		{
			GameObject camera = CommonScene.Camera<PyramidBackgroundBehaviour>(Enum.GetValues(typeof(BackgroundType)).Length, true);
			GameObject events = CommonScene.EventSystem();
			UIManagerNew ui = CommonScene.Ui(typeof(HudWindow), typeof(PauseWindow), typeof(SettingsWindow), Type.GetType("LanvaRa.Pyramid.TutorialWindow, Game"),
				typeof(ScoringWindow), typeof(StatisticsMenuWindow), typeof(StatisticsWindow), typeof(WinWindow), typeof(DailyDealWindow),
				typeof(FlagsPickerWindow), typeof(PickerWindow), typeof(AlertWindow));
			Windows(ui);
			CommonScene.FinishUi(ui);
			// After FinishUi, settings toggles are grouped into three orientation choices and
			// three stock-run counts.
			var toggles = ui.GetComponentInChildren<SettingsToggles>(true);
			SceneKit.Group(toggles, "_orientationAutoToggle", "_orientationPortraitToggle", "_orientationLandscapeToggle");
			SceneKit.Group(toggles, "_stockRunsOneToggle", "_stockRunsThreeToggle", "_stockRunsFiveToggle");
			var hud = ui.GetComponentInChildren<HudWindow>(true);
			// The hud gets both its bottom and its right panel.
			SceneKit.Panels(hud, SceneKit.Get<UIElement>(hud, "_bottomPanel"), SceneKit.Get<UIElement>(hud, "_rightPanel"));
			GameObject engine = Engine(camera.GetComponent<CameraFit>());
			// Reuses Klondike's DailyDealManager, set with a start year and month but no
			// _isKlondike value.
			GameObject dailyDeals = SceneKit.Root("DailyDealManager", typeof(LanvaRa.Klondike.DailyDealManager));
			SceneKit.Values(dailyDeals.GetComponent<LanvaRa.Klondike.DailyDealManager>(), "{\"_startYear\":2026,\"_startMonth\":11}");
			// Activate receives the objects directly, with no service array in front.
			SceneKit.Activate(camera, events, dailyDeals, engine, ui.gameObject, CommonScene.EntryPoint(ui));
		}

		/// <summary>What the windows' inspectors held beyond plain fresh objects.</summary>
		private static void Windows(UIManagerNew ui)
		{
			var settings = ui.GetComponentInChildren<SettingsWindow>(true);
			SceneKit.Set(settings, "_cardFacePickerSettings", CommonScene.Picker(CommonScene.Names<CardFaceType>()));
			SceneKit.Set(settings, "_cardBackPickerSettings", CommonScene.Picker(CommonScene.Names<CardBackType>()));
			SceneKit.Set(settings, "_backgroundPickerSettings", CommonScene.Picker(CommonScene.Names<BackgroundType>()));
			// The flag picker lists every language the localization manager reports, and the same
			// call sizes the flag picker's rows below.
			SceneKit.Set(settings, "_flagsPickerSettings", CommonScene.Picker(I2.Loc.LocalizationManager.GetAllLanguages(true).ToArray()));
			CommonScene.PickerRows(ui.GetComponentInChildren<PickerWindow>(true), Enum.GetValues(typeof(CardFaceType)).Length);
			CommonScene.PickerRows(ui.GetComponentInChildren<FlagsPickerWindow>(true), I2.Loc.LocalizationManager.GetAllLanguages(true).Count);
			var tutorial = ui.GetComponentInChildren(Type.GetType("LanvaRa.Pyramid.TutorialWindow, Game"), true);
			SceneKit.Set(tutorial, "_pageOne", SceneKit.Child(tutorial, "PageOne"));
			SceneKit.Set(tutorial, "_pageTwo", SceneKit.Child(tutorial, "PageTwo"));
			// Seven labels are split over two pages: i from 0 to 3 go on PageOne and 4 to 6 on
			// PageTwo; e.g. i 5 gives Text5 on PageTwo with the term TUTORIAL_TEXT_5.
			for (int i = 0; i < 7; i++)
			{
				// Each page is read back from the field set just above, so both page fields must
				// be assigned before this loop.
				SceneKit.Label(SceneKit.Get<GameObject>(tutorial, i < 4 ? "_pageOne" : "_pageTwo"), "Text" + i, "TUTORIAL_TEXT_" + i);
			}

			var hud = ui.GetComponentInChildren<HudWindow>(true);
			// The hud shows score, timer and moves.
			CommonScene.HudLabels(hud, "_score", "_timer", "_moves");

			var win = ui.GetComponentInChildren<WinWindow>(true);
			// One win skin per PyramidMode member, each named after its mode.
			SceneKit.Many(win, "_winWindowSkins", CommonScene.Names<PyramidMode>());
			SceneKit.Many(win, "_scores", "Score", "Time", "Moves");
			// An opaque white color, written as a JSON color object.
			string white = "{\"r\":1,\"g\":1,\"b\":1,\"a\":1}";
			// Three label colors and four score colors, all white.
			SceneKit.Values(win, $"{{\"_labelColors\":[{white},{white},{white}],\"_scoreColors\":[{white},{white},{white},{white}]}}");

			var statistics = ui.GetComponentInChildren<StatisticsWindow>(true);
			// One StatisticsRows child per mode, named after the mode (e.g. Giza), is filled with
			// the standard rows and the clear-all rows and stored in that mode's field.
			foreach ((string field, PyramidMode mode) in new[] { ("_standartStatistics", PyramidMode.Standart), ("_gizaStatistics", PyramidMode.Giza), ("_sevenStatistics", PyramidMode.Seven) })
			{
				var rows = SceneKit.Add<StatisticsRows>(statistics.gameObject, mode.ToString());
				SceneKit.Set(rows, "_pyramidMode", mode);
				CommonScene.Rows(rows, "_rows", string.Empty, "TotalWins", "TotalLosses", "FormattedRate", "HighScore", "AverageScore", "FormattedBestTime", "FormattedAverageTime", "LeastMoves", "AverageMoves", "StreakCurrent", "StreakBest");
				CommonScene.Rows(rows, "_clearAllModeRows", "ClearAll", "TotalWins", "HighScore", "FormattedBestTime", "LeastMoves");
				SceneKit.Set(statistics, field, rows);
			}

			var scoring = ui.GetComponentInChildren<ScoringWindow>(true);
			SceneKit.Label(scoring.gameObject, "Title", "SCORING_TITLE");
			SceneKit.Label(scoring.gameObject, "Body", "SCORING_BODY_PYRAMID");

			var hint = SceneKit.Add<LanvaRa.Pyramid.UI.UIHintLabel>(hud.gameObject, "hintLabel");
			SceneKit.Set(hud, "_hintLabel", hint);
			SceneKit.Set(hint, "_hintText", SceneKit.Label(hint.gameObject, "hintText", null));
			// _localize is taken from the Localize component on the hintText label, read back
			// through the field set just above.
			SceneKit.Set(hint, "_localize", SceneKit.Get<TextMeshProUGUI>(hint, "_hintText").GetComponent<I2.Loc.Localize>());
			var dailyDealHint = SceneKit.Add<UIDailyDealHint>(hud.gameObject, "dailyDealHint");
			SceneKit.Set(hud, "_dailyDealHint", dailyDealHint);
			// The hint and the daily deal hint each get a CanvasGroup at alpha 0, so both start
			// invisible.
			foreach (Component label in new Component[] { hint, dailyDealHint })
			{
				SceneKit.Set(label, "_canvasGroup", label.gameObject.AddComponent<CanvasGroup>());
				SceneKit.Get<CanvasGroup>(label, "_canvasGroup").alpha = 0;
			}

			var daily = ui.GetComponentInChildren<DailyDealWindow>(true);
			var pause = ui.GetComponentInChildren<PauseWindow>(true);
			// Each entry names a window, a toggle field and its handler. The toggle object's name
			// drops the underscore; e.g. _solvableOnlyPortrait becomes solvableOnlyPortrait.
			foreach ((Component window, string toggle, UnityEngine.Events.UnityAction handler) in new (Component, string, UnityEngine.Events.UnityAction)[] { (daily, "_portraitPushToggle", daily.OnPushPortraitNotificationsClicked), (daily, "_landscapePushToggle", daily.OnPushLandscapeNotificationsClicked),
				(pause, "_solvableOnlyPortrait", pause.OnSolvableOnlyPortraitClicked), (pause, "_solvableOnlyLandscape", pause.OnSolvableOnlyLandscapeClicked) })
			{
				SceneKit.Set(window, toggle, SceneKit.Add<UnityEngine.UI.Toggle>(window.gameObject, toggle.Substring(1)));
				// The listener is added as a persistent one; it discards the toggle's value, so
				// the handler runs on every change.
				UnityEditor.Events.UnityEventTools.AddPersistentListener(SceneKit.Get<UnityEngine.UI.Toggle>(window, toggle).onValueChanged, _ => handler());
			}

			// Opened from the pause menu, the calendar takes its place.
			SceneKit.Values(daily, "{\"_mode\":" + (int)WindowMode.Exclusive + "}");
			// Builds the daily deal window's calendar after its mode is set.
			CommonScene.Calendar(daily);

			// Landscape mode buttons and their images are collected, one per PyramidMode, named
			// after the modes.
			SceneKit.Many(pause, "_landscapeModeButtons", CommonScene.Names<PyramidMode>());
			SceneKit.Many(pause, "_landscapeButtonModeImages", CommonScene.Names<PyramidMode>());
		}

		private static GameObject Engine(CameraFit cameraFit)
		{
			// Cards are numbered 0 through 51.
			var engine = CommonScene.Engine<PyramidCardEngine, PyramidDeckPositionManager>(cameraFit, Enumerable.Range(0, 52));
			GameObject root = engine.gameObject;
			// Seven tableau rows, no foundations, and a tableau card spacer of -0.4 by -0.55.
			SceneKit.Values(engine, "{\"_tableauCellsCount\":7,\"_foundationCellsCount\":0,\"_tableauCardSpacer\":{\"x\":-0.4,\"y\":-0.55}}");
			SceneKit.Set(engine, "_deckPrefab", CommonScene.Deck<TableauDeck>("TableauDeck"));
			SceneKit.Set(engine, "_modeDeckPrefab", CommonScene.Deck<Deck>("ModeDeck"));
			SceneKit.Set(engine, "_dealer", CommonScene.Deck<DealerDeck>("Dealer", root.transform));
			SceneKit.Set(engine, "_extraDealerDeck", CommonScene.Deck<ExtraDealDeck>("Stock", root.transform));
			// The two stock signs are children reached through engine.ExtraDealDeck, set up after
			// the stock deck is assigned above; e.g. _stockRunsArrows gives a hidden child
			// stockRunsArrows with the mark text "recycle".
			foreach ((string mark, string text) in new[] { ("_stockRunsArrows", "recycle"), ("_stockRunsDisabled", "no more runs") })
			{
				GameObject sign = SceneKit.Child(engine.ExtraDealDeck, mark.Substring(1));
				SceneKit.Add<TextMeshPro>(sign, "mark").text = text;
				sign.SetActive(false);
				SceneKit.Set(engine.ExtraDealDeck, mark, sign);
			}

			SceneKit.Set(engine, "_wasteDeck", CommonScene.Deck<WasteDeck>("Waste", root.transform));

			// The draw button's collider is resized to 0.9 by 0.9, so the child must carry a
			// BoxCollider2D.
			GameObject drawButton = SceneKit.Child(root, "DrawButton", typeof(DrawButton));
			drawButton.GetComponent<BoxCollider2D>().size = new Vector2(0.9f, 0.9f);
			SceneKit.Set(drawButton.GetComponent<DrawButton>(), "_isInteractable", true);
			SceneKit.Set(drawButton.GetComponent<DrawButton>(), "_label", SceneKit.Add<TextMeshPro>(drawButton, "Label"));
			SceneKit.Set(drawButton.GetComponent<DrawButton>(), "_highlight", SceneKit.Add<SpriteRenderer>(drawButton, "Highlight"));
			// The draw button's highlight starts hidden.
			SceneKit.Get<SpriteRenderer>(drawButton.GetComponent<DrawButton>(), "_highlight").gameObject.SetActive(false);
			SceneKit.Set(engine, "_drawButton", drawButton.GetComponent<DrawButton>());
			// Three highlight renderers are named after their fields without the underscore, and
			// all start hidden.
			foreach (string highlight in new[] { "_hintHighlight", "_secondHintHighlight", "_overlappedCardHighlight" })
			{
				SceneKit.Set(engine, highlight, SceneKit.Add<SpriteRenderer>(root, highlight.Substring(1)));
				SceneKit.Get<SpriteRenderer>(engine, highlight).gameObject.SetActive(false);
			}

			// flyAndRotate is off, as in Klondike.
			return CommonScene.Board(engine, Layout, flyAndRotate: false);
		}

		/// <summary>Where each kind of pile lies, in portrait and landscape (a 10-unit-high view).</summary>
		private static readonly string Layout = "{\"_deckLayoutParams\":["
			+ Pile(DeckType.Dealer, 0, -1, 0, 0, false, 0, -1)
			+ "," + Pile(DeckType.Tableau, 0, -1, 0.4f, -0.55f, false, -2, -1)
			+ "," + Pile(DeckType.PyramidGizaTableau, 0, -1, 0.4f, -0.55f, false, -2, -1)
			+ "," + Pile(DeckType.PyramidSevenTableau, 0, -1, 0.4f, -0.55f, false, -2, -1)
			+ "," + Pile(DeckType.ExtraDeal, -2, -3.4f, 0, 0, true, 5.5f, 1)
			+ "," + Pile(DeckType.Waste, -0.8f, -3.4f, 0, 0, true, 5.5f, -0.5f)
			+ "," + Pile(DeckType.PyramidExtraDealSeven, -2, -3.4f, 0, 0, true, 5.5f, 1)
			+ "," + Pile(DeckType.PyramidWasteSeven, -0.8f, -3.4f, 0, 0, true, 5.5f, -0.5f)
			+ "," + Pile(DeckType.PyramidSevenMode, -2.4f, -1.6f, 0.8f, 0, true, -7.5f, -3.5f)
			+ "," + Pile(DeckType.PyramidGizaMode, -2.45f, -1.3f, 0.7f, 0, true, -7.5f, -3)
			+ "]}";

		/// <summary>
		/// Unlike the other games' Pile, one spacing serves both orientations, and absolute sets
		/// _isIgnoreYOffset for both. The stock sits at (-2, -3.4) in portrait and (5.5, 1) in
		/// landscape. The waste sits 1.2 to its right in portrait and 1.5 below it in landscape,
		/// and the Seven mode's stock and waste repeat those positions.
		/// </summary>
		private static string Pile(DeckType type, float x, float y, float spaceX, float spaceY, bool absolute, float landscapeX, float landscapeY)
		{
			// The spacing comes from Pile's own parameters, and the invariant culture keeps dots
			// as decimal separators in the JSON.
			string param(float px, float py) => FormattableString.Invariant(
				$"{{\"_startPos\":{{\"x\":{px},\"y\":{py}}},\"_spacing\":{{\"x\":{spaceX},\"y\":{spaceY}}},\"_isIgnoreYOffset\":{(absolute ? "true" : "false")}}}");
			// The deck type is written as its integer, followed by both orientation entries.
			return $"{{\"_deckType\":{(int)type},\"_portraitParam\":{param(x, y)},\"_landscapeParam\":{param(landscapeX, landscapeY)}}}";
		}
	}
}
