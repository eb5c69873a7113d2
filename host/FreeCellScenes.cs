/*
 * Builds FreeCell's single game scene in code and registers it under index 0. Game first makes the
 * statistics, achievement and leaderboard service objects, then the camera, the event system and a
 * UI manager holding nine windows. Windows fills the fields those windows need before FinishUi
 * runs, and the hud's bottom panel it stores is read back afterwards. Engine then makes the card
 * board and places its piles from the Layout JSON that Pile assembles. Every root object goes to
 * SceneKit.Activate in one call at the end.
 */
using System;
using System.Linq;
using I2.Loc;
using LanvaRa.Common;
using LanvaRa.FreeCell;
using LanvaRa.FreeCell.UI;
using LanvaRa.UI;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
	/// <summary>FreeCell's one scene, as the Unity project held it: the services, the board and its windows.</summary>
	public static class FreeCellScenes
	{
		/// <summary>
		/// Looks up a window type by name in the Game assembly, for windows referred to here only
		/// by string; e.g. "PauseWindow" becomes the PauseWindow type of the FreeCell UI namespace
		/// in that assembly.
		/// </summary>
		private static Type Window(string name) => Type.GetType("LanvaRa.FreeCell.UI." + name + ", Game");

		public static void Register()
		{
			SceneManager.Register(0, "Game", Game);
		}

		private static void Game()
		{
			// Each goal tuple holds an achievement ID, a threshold, a comparison and a flag passed
			// through as is. A GreaterOrEqual goal such as Amateur at 50 is met at or above its
			// number, and a LessOrEqual one such as WarpSpeed at 120 at or below it.
			GameObject[] services = CommonScene.Services(CommonScene.Statistics<FreeCellStatisticsManager>("FreeCell"), "freecell", CommonScene.Goals(new[]
			{
				(FreeCellConstants.Achievements.FirstWin, 1, ConditionType.GreaterOrEqual, false), (FreeCellConstants.Achievements.Beginner, 10, ConditionType.GreaterOrEqual, true),
				(FreeCellConstants.Achievements.Amateur, 50, ConditionType.GreaterOrEqual, true), (FreeCellConstants.Achievements.Professional, 100, ConditionType.GreaterOrEqual, true),
				(FreeCellConstants.Achievements.Novice, 10000, ConditionType.GreaterOrEqual, false), (FreeCellConstants.Achievements.Competent, 50000, ConditionType.GreaterOrEqual, false),
				(FreeCellConstants.Achievements.Veteran, 100000, ConditionType.GreaterOrEqual, false), (FreeCellConstants.Achievements.QuickThinker, 300, ConditionType.LessOrEqual, false),
				(FreeCellConstants.Achievements.FastAsLightning, 180, ConditionType.LessOrEqual, false), (FreeCellConstants.Achievements.WarpSpeed, 120, ConditionType.LessOrEqual, false),
				(FreeCellConstants.Achievements.Share, 1, ConditionType.GreaterOrEqual, false),
			}, FreeCellConstants.Leaderboards.HighScore, FreeCellConstants.Leaderboards.BestTime, FreeCellConstants.Leaderboards.TotalWins));
			// The camera gets one entry per BackgroundType member, counted from the enum, so a new
			// background needs no change here.
			GameObject camera = CommonScene.Camera<BackgroundBehaviour>(Enum.GetValues(typeof(BackgroundType)).Length);
			GameObject events = CommonScene.EventSystem();
			// The pause, settings and scoring windows are resolved by name through Window; the
			// rest use typeof.
			UIManagerNew ui = CommonScene.Ui(typeof(HudWindow), Window("PauseWindow"), Window("SettingsWindow"), typeof(TutorialWindow), Window("ScoringWindow"),
				typeof(StatisticsWindow), typeof(WinWindow), typeof(AlertWindow), typeof(PickerWindow));
			// Windows must run before FinishUi and before the hud's _bottomPanel is read back
			// below, because Windows is the step that stores that panel.
			Windows(ui);
			CommonScene.FinishUi(ui);
			var hud = ui.GetComponentInChildren<HudWindow>(true);
			SceneKit.Panels(hud, SceneKit.Get<UIElement>(hud, "_bottomPanel"));
			// Only a new deal and a restart are offered.
			Component pause = ui.GetComponentInChildren(Window("PauseWindow"), true);
			// Builds child names as "Deal." plus each deal constant. Each of the three must exist
			// under the pause window, since the result of Find is used without a null check.
			foreach (string deal in new[] { DealType.Winning, DealType.DailyDeal, DealType.Online }.Select(d => "Deal." + d))
			{
				pause.transform.Find(deal).gameObject.SetActive(false);
			}

			// The engine is built after the camera so the board can take that camera's CameraFit.
			GameObject engine = Engine(camera.GetComponent<CameraFit>());
			// The service objects lead the activation array, followed by the camera, event system,
			// board, UI and entry point.
			SceneKit.Activate(services.Concat(new[] { camera, events, engine, ui.gameObject, CommonScene.EntryPoint(ui) }).ToArray());
		}

		/// <summary>What the windows' inspectors held beyond plain fresh objects.</summary>
		private static void Windows(UIManagerNew ui)
		{
			var hud = ui.GetComponentInChildren<HudWindow>(true);
			// Sets fields from a JSON fragment, here a half-second delay before the tutorial.
			SceneKit.Values(hud, "{\"_delayBeforeTutorial\":0.5}");
			SceneKit.Set(hud, "_bottomPanel", SceneKit.Add<UIElement>(hud.gameObject, "bottomPanel"));
			CommonScene.HudLabels(hud, "_timer", "_moves");

			// The text, localization and hint components share one child, so the UIHintLabel's
			// _localize can point at its sibling Localize component.
			GameObject hint = SceneKit.Child(hud, "hintLabel", typeof(TextMeshProUGUI), typeof(Localize), typeof(UIHintLabel));
			SceneKit.Set(hint.GetComponent<UIHintLabel>(), "_localize", hint.GetComponent<Localize>());
			SceneKit.Set(hud, "_hintLabel", hint.GetComponent<UIHintLabel>());

			var settings = ui.GetComponentInChildren(Window("SettingsWindow"), true);
			SceneKit.Set(settings, "_cardFacePickerSettings", CommonScene.Picker(CommonScene.Names<CardFaceType>()));
			SceneKit.Set(settings, "_backgroundPickerSettings", CommonScene.Picker(CommonScene.Names<BackgroundType>()));
			SceneKit.Set(settings, "_orientationPickerSettings", CommonScene.Picker(CommonScene.Names<OrientationType>()));
			// The picker's rows are sized by the number of card faces only.
			CommonScene.PickerRows(ui.GetComponentInChildren<PickerWindow>(true), Enum.GetValues(typeof(CardFaceType)).Length);

			// The first launch offers "let's play", later ones the plain Done button.
			var tutorial = ui.GetComponentInChildren<TutorialWindow>(true);
			SceneKit.Label(tutorial.gameObject, "title", "TUTORIAL_TITLE");
			SceneKit.Label(tutorial.gameObject, "text", "TUTORIAL_TEXT_FREECELL");
			// Wired makes the window's buttons first, so "Done" can be found and stored as the ok
			// button; the extra LetsPlay button calls the same done handler.
			SceneKit.Set(tutorial, "_okButton", Wired(tutorial, "Done"));
			var letsPlay = SceneKit.Add<Button>(tutorial.gameObject, "LetsPlay");
			SceneKit.Press(letsPlay, tutorial.OnDoneButtonClicked);
			SceneKit.Set(tutorial, "_letsPlayButton", letsPlay);
			var scoring = ui.GetComponentInChildren(Window("ScoringWindow"), true);
			SceneKit.Label(scoring.gameObject, "title", "SCORING_TITLE");
			SceneKit.Label(scoring.gameObject, "text", "SCORING_BODY_FREECELL");

			var statistics = ui.GetComponentInChildren<StatisticsWindow>(true);
			CommonScene.Rows(statistics, "_rows", string.Empty, "TotalWins", "TotalWinsWithoutUndo", "TotalLosses", "FormattedRate", "HighScore", "AverageScore",
				"FormattedBestTime", "FormattedAverageTime", "FormattedWorstTime", "LeastMoves", "AverageMoves", "MostMoves", "StreakCurrent", "StreakBest");
			SceneKit.Set(statistics, "_achievementsButton", Wired(statistics, "Achievements"));
			SceneKit.Set(statistics, "_leaderboardsButton", Wired(statistics, "Leaderboards"));
		}

		/// <summary>The window's button for one of its handlers, made now so a field can point at it.</summary>
		private static Button Wired(Component window, string name)
		{
			// Buttons are wired before Find runs, so the named child already exists when it is
			// looked up; name must match a child under the window.
			SceneKit.WireButtons(window.gameObject);
			return window.transform.Find(name).GetComponent<Button>();
		}

		private static GameObject Engine(CameraFit cameraFit)
		{
			// Cards are numbered 0 through 51.
			var engine = CommonScene.Engine<FreeCellCardEngine, DeckPositionManager>(cameraFit, Enumerable.Range(0, 52));
			GameObject root = engine.gameObject;
			// Eight tableau piles, four foundations and four free cells, the counts the Layout
			// positions are spaced for.
			SceneKit.Values(engine, "{\"_tableauCellsCount\":8,\"_foundationCellsCount\":4,\"_freeCellsCount\":4,\"_playStackVerticalSpace\":-0.55}");
			SceneKit.Set(engine, "_deckPrefab", CommonScene.Deck<Deck>("FreeCellTableau"));
			SceneKit.Set(engine, "_foundationPrefab", CommonScene.Deck<Deck>("FreeCellFoundation"));
			SceneKit.Set(engine, "_freeCellPrefab", CommonScene.Deck<Deck>("FreeCell"));
			// Unlike the three prefabs above, the dealer is made as a child of the engine's root
			// object.
			SceneKit.Set(engine, "_dealer", CommonScene.Deck<Deck>("Dealer", root.transform));
			SceneKit.Set(engine, "_hintHighlight", SceneKit.Add<SpriteRenderer>(root, "HintHighlight"));

			// Both flyAndRotate and overlay are on here, whereas Klondike and Pyramid pass
			// flyAndRotate as false.
			return CommonScene.Board(engine, Layout, flyAndRotate: true, overlay: true);
		}

		/// <summary>
		/// Where each kind of pile lies, in portrait and landscape (a 10-unit-high view): free cells
		/// and foundations on top, the tableau under them, the dealer low on the board.
		/// </summary>
		private static readonly string Layout = "{\"_deckLayoutParams\":["
			+ Pile(DeckType.Free, -2.45f, -0.6f, 0.7f, -7.6f, -0.6f, 0.75f)
			+ "," + Pile(DeckType.Foundation, 0.35f, -0.6f, 0.7f, 5.35f, -0.6f, 0.75f)
			+ "," + Pile(DeckType.Tableau, -2.45f, -1.9f, 0.7f, -2.8f, -0.6f, 0.8f)
			+ "," + Pile(DeckType.Dealer, 0, 1.2f, 0, -6.5f, 1.2f, 0)
			+ "]}";

		/// <summary>
		/// Builds one layout entry: a deck type, then a portrait and a landscape start position,
		/// each with a horizontal spacing and a vertical spacing of 0. If each pile steps by the
		/// spacing, four free cells from -2.45 end at -0.35 and four foundations from 0.35 end at
		/// 2.45, matching eight tableau piles from -2.45 to 2.45. In landscape the free cells run
		/// from -7.6 to -5.35 and the foundations from 5.35 to 7.6.
		/// </summary>
		private static string Pile(DeckType type, float x, float y, float spaceX, float landscapeX, float landscapeY, float landscapeSpaceX)
		{
			// FormattableString.Invariant keeps a dot as the decimal separator whatever the
			// machine's culture, so -0.6 cannot come out as -0,6 and break the JSON.
			string param(float px, float py, float sx) => FormattableString.Invariant($"{{\"_startPos\":{{\"x\":{px},\"y\":{py}}},\"_spacing\":{{\"x\":{sx},\"y\":0}}}}");
			// Doubled braces are literal JSON braces, and the deck type is written as its integer
			// value.
			return $"{{\"_deckType\":{(int)type},\"_portraitParam\":{param(x, y, spaceX)},\"_landscapeParam\":{param(landscapeX, landscapeY, landscapeSpaceX)}}}";
		}
	}
}
