/*
 * Builds Spider's single scene in code when scene 0 loads. Game creates the services with their
 * achievement and leaderboard goals, the camera, the event system and a UI manager with its
 * windows. Windows fills inspector references that plain fresh objects cannot supply. Toggles are
 * then grouped, the HUD buttons moved into their layout group and the unused deal buttons hidden.
 * Last, the card engine is built from two 52-card decks and the Layout JSON, and all roots are
 * woken in order with the entry point last.
 */
using System;
using System.Linq;
using I2.Loc;
using LanvaRa.Common;
using LanvaRa.Spider;
using LanvaRa.Spider.UI;
using LanvaRa.UI;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using PickerWindow = LanvaRa.Spider.UI.PickerWindow;

namespace Host
{
	/// <summary>Spider's one scene, as the Unity project held it: the services, the board and its windows.</summary>
	public static class SpiderScenes
	{
		public static void Register()
		{
			// Index 0 is the scene Session loads at start.
			SceneManager.Register(0, "Game", Game);
		}

		private static void Game()
		{
			// Each goal tuple is an achievement id, its target count, its condition and a flag.
			// The six leaderboards cover wins and scores for one, two and four suits.
			GameObject[] services = CommonScene.Services(CommonScene.Statistics<SpiderStatisticsManager>("Spider"), "spider", CommonScene.Goals(new[]
			{
				(SpiderConstants.Achievements.FirstWin, 1, ConditionType.GreaterOrEqual, false), (SpiderConstants.Achievements.Beginner, 10, ConditionType.GreaterOrEqual, true),
				(SpiderConstants.Achievements.Amateur, 50, ConditionType.GreaterOrEqual, true), (SpiderConstants.Achievements.Professional, 100, ConditionType.GreaterOrEqual, true),
				(SpiderConstants.Achievements.Expert, 500, ConditionType.GreaterOrEqual, true), (SpiderConstants.Achievements.Champion, 10, ConditionType.GreaterOrEqual, true),
				(SpiderConstants.Achievements.Share, 1, ConditionType.GreaterOrEqual, false), (SpiderConstants.Achievements.Novice, 2000, ConditionType.GreaterOrEqual, false),
				(SpiderConstants.Achievements.Competent, 5000, ConditionType.GreaterOrEqual, false), (SpiderConstants.Achievements.Veteran, 10000, ConditionType.GreaterOrEqual, false),
			}, SpiderConstants.Leaderboards.OneSuitWins, SpiderConstants.Leaderboards.TwoSuitsWins, SpiderConstants.Leaderboards.FourSuitsWins,
				SpiderConstants.Leaderboards.OneSuitScore, SpiderConstants.Leaderboards.TwoSuitsScore, SpiderConstants.Leaderboards.FourSuitsScore));
			// The camera is given one background per BackgroundType value.
			GameObject camera = CommonScene.Camera<BackgroundBehaviour>(Enum.GetValues(typeof(BackgroundType)).Length);
			GameObject events = CommonScene.EventSystem();
			// The statistics window type is resolved by assembly-qualified name, and Windows
			// repeats the same lookup.
			Type statisticsWindow = Type.GetType("LanvaRa.Spider.UI.StatisticsWindow, Game");
			UIManagerNew ui = CommonScene.Ui(typeof(HudWindow), typeof(PauseWindow), typeof(SettingsWindow), typeof(RulesWindow), statisticsWindow,
				typeof(WinWindow), typeof(PickerWindow), typeof(LanvaRa.Klondike.UI.RemoveAdsWindow), typeof(AlertWindow));
			Windows(ui);
			CommonScene.FinishUi(ui);

			var toggles = ui.GetComponentInChildren(Type.GetType("LanvaRa.Spider.UI.SettingsToggles, Game"), true);
			// SceneKit.Group adds a ToggleGroup to the first named toggle, so the three suit
			// modes, the three orientations and the statistics suit filter each allow one choice.
			SceneKit.Group(toggles, "_suitModeOneToggle", "_suitModeTwoToggle", "_suitModeFourToggle");
			SceneKit.Group(toggles, "_orientationAutoToggle", "_orientationPortraitToggle", "_orientationLandscapeToggle");
			SceneKit.Group(ui.GetComponentInChildren(statisticsWindow, true), "_suitModeOneToggle", "_suitModeTwoToggle", "_suitModeFourToggle");
			var hud = ui.GetComponentInChildren<HudWindow>(true);
			// The HUD's direct child buttons are moved under its layout group.
			SceneKit.Panels(hud, SceneKit.Get<HorizontalLayoutGroup>(hud, "_buttonsLayoutGroup"));
			var rules = ui.GetComponentInChildren<RulesWindow>(true);
			SceneKit.Label(SceneKit.Get<ScrollRect>(rules, "_howToPlayScrollRect").gameObject, "text", "SPIDER_RULES_TEXT");
			SceneKit.Label(SceneKit.Get<ScrollRect>(rules, "_scoringScrollRect").gameObject, "text", "SPIDER_SCORING_TEXT");
			// Only a new deal and a restart are offered.
			var pause = ui.GetComponentInChildren<PauseWindow>(true);
			// These names follow the handler.value pattern that SceneKit.WireButtons gives enum
			// handlers, so "Deal.Winning" is the Winning value of the Deal handler.
			foreach (string deal in new[] { DealType.Winning, DealType.DailyDeal, DealType.Online }.Select(d => "Deal." + d))
			{
				pause.transform.Find(deal).gameObject.SetActive(false);
			}

			GameObject engine = Engine(camera.GetComponent<CameraFit>());
			// Roots wake in this order, with the entry point last, after everything it may reach
			// already exists.
			SceneKit.Activate(services.Concat(new[] { camera, events, engine, ui.gameObject, CommonScene.EntryPoint(ui) }).ToArray());
		}

		/// <summary>What the windows' inspectors held beyond plain fresh objects.</summary>
		private static void Windows(UIManagerNew ui)
		{
			var settings = ui.GetComponentInChildren<SettingsWindow>(true);
			SceneKit.Set(settings, "_cardFacePickerSettings", CommonScene.Picker(CommonScene.Names<CardFaceType>()));
			SceneKit.Set(settings, "_cardBackPickerSettings", CommonScene.Picker(CommonScene.Names<CardBackType>()));
			SceneKit.Set(settings, "_backgroundPickerSettings", CommonScene.Picker(CommonScene.Names<BackgroundType>()));
			// The picker window gets as many rows as the largest of the three enums, so it can
			// list any of them.
			CommonScene.PickerRows(ui.GetComponentInChildren<PickerWindow>(true), new[] { typeof(CardFaceType), typeof(CardBackType), typeof(BackgroundType) }.Max(t => Enum.GetValues(t).Length));

			var hud = ui.GetComponentInChildren<HudWindow>(true);
			// JsonUtility overwrites only the named field and leaves the other inspector values
			// alone.
			SceneKit.Values(hud, "{\"_delayBeforeTutorial\":0.5}");
			SceneKit.Many(hud, "_layoutGroups", "labelsGroup");
			CommonScene.HudLabels(hud, "_timer", "_moves");

			GameObject hint = SceneKit.Child(hud, "hintLabel", typeof(TextMeshProUGUI), typeof(Localize), typeof(UIHintLabel));
			// The hint label's Localize reference points at the Localize on its own object.
			SceneKit.Set(hint.GetComponent<UIHintLabel>(), "_localize", hint.GetComponent<Localize>());
			SceneKit.Set(hud, "_hintLabel", hint.GetComponent<UIHintLabel>());

			var win = ui.GetComponentInChildren<WinWindow>(true);
			var animation = SceneKit.Add<WinWindowAnimation>(win.gameObject, "animation");
			// One suitsMode label is shared by the window and its animation.
			TextMeshProUGUI suitsMode = SceneKit.Add<TextMeshProUGUI>(win.gameObject, "suitsMode");
			SceneKit.Set(animation, "_congratulationsLabel", SceneKit.Label(win.gameObject, "congratulations", "CONGRATS_TITLE"));
			SceneKit.Set(animation, "_suitsModeLabel", suitsMode);
			SceneKit.Set(win, "_suitsModeLabel", suitsMode);
			SceneKit.Set(win, "_winWindowAnimation", animation);

			var statistics = ui.GetComponentInChildren(Type.GetType("LanvaRa.Spider.UI.StatisticsWindow, Game"), true);
			string[] titles = { "STATS_WINS_LABEL", "STATS_WINS_WO_UNDO_LABEL", "STATS_LOSSES_LABEL", "STATS_RATE_LABEL", "STATS_HIGH_SCORE_LABEL", "STATS_AVERAGE_SCORE_LABEL",
				"STATS_BEST_TIME_LABEL", "STATS_AVERAGE_TIME_LABEL", "STATS_MOST_LABEL", "STATS_LEAST_MOVES_LABEL", "STATS_AVERAGE_MOVES_LABEL", "STATS_MOST_LABEL", "STATS_CURRENT_STREAK_LABEL", "STATS_BEST_STREAK_LABEL" };
			// Cells are named after GameStatisticsType values, so Enum.Parse recovers each cell's
			// type. The titles array is indexed by that type's integer value, so its order must
			// follow the enum.
			SceneKit.Many(statistics, "_cells", CommonScene.Names<GameStatisticsType>());
			foreach (StatisticsCellView cell in statistics.GetComponentsInChildren<StatisticsCellView>(true))
			{
				cell.Type = (GameStatisticsType)Enum.Parse(typeof(GameStatisticsType), cell.name);
				SceneKit.Set(cell, "_title", SceneKit.Label(cell.gameObject, "title", titles[(int)cell.Type]));
			}

			var alert = ui.GetComponentInChildren<AlertWindow>(true);
			SceneKit.Set(alert, "_titleLabel", SceneKit.Label(alert.gameObject, "title", "TUTORIAL_TITLE"));
			SceneKit.Set(alert, "_bodyLabel", SceneKit.Label(alert.gameObject, "body", "SPIDER_RULES_PROMPT"));
		}

		private static GameObject Engine(CameraFit cameraFit)
		{
			// Two decks of cards.
			var engine = CommonScene.Engine<SpiderCardEngine, DeckPositionManager>(cameraFit, Enumerable.Range(0, 104).Select(i => i % 52));
			GameObject root = engine.gameObject;
			// Eight foundations hold the 104 cards as eight runs of 13.
			SceneKit.Values(engine, "{\"_tableauCellsCount\":10,\"_foundationCellsCount\":8,\"_bottomStackOffset\":1.2,\"_foundationPlaceHolderStartSize\":{\"x\":0.8,\"y\":1.1}}");
			// These fields have "prefab" in their names, which SceneKit.Fill skips, so they must
			// be set here. The dealer, unlike the prefabs, is placed under the engine's root.
			SceneKit.Set(engine, "_deckPrefab", CommonScene.Deck<Deck>("SpiderTableau"));
			SceneKit.Set(engine, "_foundationPrefab", CommonScene.Deck<SpiderFoundationDeck>("SpiderFoundation"));
			SceneKit.Set(engine, "_extraDealerPrefab", CommonScene.Deck<DealOneExtraDeck>("SpiderExtraDeal"));
			SceneKit.Set(engine, "_dealer", CommonScene.Deck<Deck>("Dealer", root.transform));
			SceneKit.Set(engine, "_hintHighlight", SceneKit.Add<SpriteRenderer>(root, "HintHighlight"));

			return CommonScene.Board(engine, Layout, flyAndRotate: true);
		}

		/// <summary>
		/// Where each kind of pile lies, in portrait and landscape (a 10-unit-high view): the
		/// tableau across the top, the foundations fanned in one bottom corner and the extra rows in
		/// the other.
		/// </summary>
		private static readonly string Layout = "{\"_deckLayoutParams\":["
			+ Pile(DeckType.Dealer, 0, -1, 0, false, 0, -1)
			+ "," + Pile(DeckType.Tableau, -2.52f, -0.6f, 0.56f, false, -4.5f, -0.6f, 1f)
			+ "," + Pile(DeckType.Foundation, -2.45f, -4.35f, 0.14f, true, -7.6f, -4.2f)
			+ "," + Pile(DeckType.ExtraDeal, 2.45f, -4.35f, -0.15f, true, 7.6f, -4.2f)
			+ "]}";

		private static string Pile(DeckType type, float x, float y, float spaceX, bool absolute, float landscapeX, float landscapeY, float landscapeSpaceX = float.NaN)
		{
			string param(float px, float py, float sx) => FormattableString.Invariant(
				$"{{\"_startPos\":{{\"x\":{px},\"y\":{py}}},\"_spacing\":{{\"x\":{sx},\"y\":0}},\"_isIgnoreYOffset\":{(absolute ? "true" : "false")}}}");
			return $"{{\"_deckType\":{(int)type},\"_portraitParam\":{param(x, y, spaceX)},\"_landscapeParam\":{param(landscapeX, landscapeY, float.IsNaN(landscapeSpaceX) ? spaceX : landscapeSpaceX)}}}";
		}
	}
}
