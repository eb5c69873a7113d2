/*
 * Builds Klondike's single game scene in code and registers it under index 0. Game makes the
 * statistics, achievement and leaderboard services and a daily deal manager, then the camera, the
 * event system and a UI manager with thirteen windows. Windows fills the fields those windows need
 * before FinishUi. After that, Game adds the daily deal and settings toggle listeners and hides
 * the score-mode, orientation and two deal buttons. Engine builds the board with a stock that
 * carries recycle and cross sprites and a waste pile, and it places the piles from the Layout
 * JSON. All root objects are activated together at the end.
 */
using System;
using System.Linq;
using LanvaRa.Common;
using LanvaRa.Klondike;
using LanvaRa.Klondike.UI;
using LanvaRa.UI;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
	/// <summary>Klondike's one scene, as the Unity project held it: the services, the board and its windows.</summary>
	public static class KlondikeScenes
	{
		public static void Register()
		{
			SceneManager.Register(0, "Game", Game);
		}

		private static void Game()
		{
			// Sixteen achievement goals use the same tuple shape as the other games. They are
			// followed by eight leaderboards, four for draw one and four for draw three.
			GameObject[] services = CommonScene.Services(CommonScene.Statistics<KlondikeStatisticsManager>("Klondike"), "klondike", CommonScene.Goals(new[]
			{
				(KlondikeConstants.Achievements.FirstWin, 1, ConditionType.GreaterOrEqual, false), (KlondikeConstants.Achievements.Novice, 10, ConditionType.GreaterOrEqual, true),
				(KlondikeConstants.Achievements.Amateur, 50, ConditionType.GreaterOrEqual, true), (KlondikeConstants.Achievements.Professional, 100, ConditionType.GreaterOrEqual, true),
				(KlondikeConstants.Achievements.Expert, 500, ConditionType.GreaterOrEqual, true), (KlondikeConstants.Achievements.Guru, 1000, ConditionType.GreaterOrEqual, true),
				(KlondikeConstants.Achievements.BragAboutIt, 1, ConditionType.GreaterOrEqual, false), (KlondikeConstants.Achievements.VegasBaby, 1, ConditionType.GreaterOrEqual, false),
				(KlondikeConstants.Achievements.HighRoller, 1000, ConditionType.GreaterOrEqual, false), (KlondikeConstants.Achievements.Loser, 10, ConditionType.GreaterOrEqual, false),
				(KlondikeConstants.Achievements.Streak, 5, ConditionType.GreaterOrEqual, false), (KlondikeConstants.Achievements.QuickThinker, 180, ConditionType.LessOrEqual, false),
				(KlondikeConstants.Achievements.Smarty, 100, ConditionType.LessOrEqual, false), (KlondikeConstants.Achievements.HighScore, 5000, ConditionType.GreaterOrEqual, false),
				(KlondikeConstants.Achievements.Champ, 10000, ConditionType.GreaterOrEqual, false), (KlondikeConstants.Achievements.Legend, 20000, ConditionType.GreaterOrEqual, false),
			}, KlondikeConstants.Leaderboards.DrawOneWins, KlondikeConstants.Leaderboards.DrawOneHighStandard, KlondikeConstants.Leaderboards.DrawOneHighVegasCumulative,
				KlondikeConstants.Leaderboards.DrawOneBestTime, KlondikeConstants.Leaderboards.DrawThreeWins, KlondikeConstants.Leaderboards.DrawThreeHighStandard,
				KlondikeConstants.Leaderboards.DrawThreeHighVegasCumulative, KlondikeConstants.Leaderboards.DrawThreeBestTime));
			// The daily deal manager is its own root object. The start year, start month and
			// _isKlondike flag are set through one JSON fragment, whereas Pyramid reuses this
			// class without the flag.
			GameObject dailyDeals = SceneKit.Root("DailyDealManager", typeof(DailyDealManager));
			SceneKit.Values(dailyDeals.GetComponent<DailyDealManager>(), "{\"_startYear\":2026,\"_startMonth\":11,\"_isKlondike\":true}");
			GameObject camera = CommonScene.Camera<BackgroundBehaviour>(Enum.GetValues(typeof(BackgroundType)).Length);
			GameObject events = CommonScene.EventSystem();
			// Two windows are resolved by assembly-qualified name, and the rest by typeof.
			UIManagerNew ui = CommonScene.Ui(typeof(HudWindow), typeof(PauseWindow), typeof(SettingsWindow), Type.GetType("LanvaRa.Klondike.UI.RulesWindow, Game"),
				typeof(StatisticsWindow), typeof(WinWindow), typeof(DailyDealWindow), typeof(RemoveAdsWindow), typeof(AlertWindow), typeof(PickerWindow),
				Type.GetType("LanvaRa.Klondike.UI.WinningDealLoaingWindow, Game"), typeof(PlayOnMultipleDevicesWindow), typeof(DisconnectPlayOnMultipleDevicesWindow));
			// Windows runs before FinishUi, and every listener below is added after it.
			Windows(ui);
			CommonScene.FinishUi(ui);
			var daily = ui.GetComponentInChildren<DailyDealWindow>(true);
			// These listeners ignore the toggle's new value, so the handler runs on every change,
			// whether the toggle turns on or off.
			SceneKit.Get<Toggle>(daily, "_portraitPushToggle").onValueChanged.AddListener(_ => daily.OnPushPortraitNotificationsClicked());
			SceneKit.Get<Toggle>(daily, "_landscapePushToggle").onValueChanged.AddListener(_ => daily.OnPushLandscapeNotificationsClicked());

			// The score mode and orientation are chosen with the settings' toggles; a deal comes from
			// the pause menu as a random one, a restart, the winning one (online) or the daily calendar's.
			var settings = ui.GetComponentInChildren<SettingsWindow>(true);
			// The toggles component is found by name in the Game assembly, searching inactive
			// children as well.
			var toggles = ui.GetComponentInChildren(Type.GetType("LanvaRa.Klondike.UI.SettingsToggles, Game"), true);
			// Each Group call joins three toggle fields: one set for score mode and one for
			// orientation.
			SceneKit.Group(toggles, "_standardModeToggle", "_vegasModeToggle", "_vegasCumulativeToggle");
			SceneKit.Group(toggles, "_orientationAutoToggle", "_orientationPortraitToggle", "_orientationLandscapeToggle");
			// Pairs each toggle field with the settings handler it triggers and passes the enum
			// value as an int; e.g. _vegasModeToggle calls OnScoreModeChangeClick with
			// (int)KlondikeScoreMode.Vegas.
			foreach ((string field, Action choose) in new (string, Action)[]
			{
				("_standardModeToggle", () => settings.OnScoreModeChangeClick((int)KlondikeScoreMode.Standart)), ("_vegasModeToggle", () => settings.OnScoreModeChangeClick((int)KlondikeScoreMode.Vegas)),
				("_vegasCumulativeToggle", () => settings.OnScoreModeChangeClick((int)KlondikeScoreMode.VegasCumulative)),
				("_orientationAutoToggle", () => settings.OnOrientationTypeChangeClick((int)OrientationType.Auto)),
				("_orientationPortraitToggle", () => settings.OnOrientationTypeChangeClick((int)OrientationType.Portrait)),
				("_orientationLandscapeToggle", () => settings.OnOrientationTypeChangeClick((int)OrientationType.Landscape)),
			})
			{
				// Only a toggle turning on calls its handler, so the toggle switched off in the
				// same group does not fire a second call.
				SceneKit.Get<Toggle>(toggles, field).onValueChanged.AddListener(isOn => { if (isOn) choose(); });
			}

			var pause = ui.GetComponentInChildren<PauseWindow>(true);
			// Walks the direct children of the settings and pause windows, copied into a list
			// before any is hidden.
			foreach (Transform button in settings.transform.Cast<Transform>().Concat(pause.transform.Cast<Transform>()).ToList())
			{
				// Settings buttons match by prefix, so any name starting with ScoreModeChange or
				// OrientationTypeChange is hidden. Deal buttons must equal "Deal." plus the
				// winning or daily deal constant exactly.
				if (button.name.StartsWith("ScoreModeChange") || button.name.StartsWith("OrientationTypeChange")
					|| new[] { DealType.Winning, DealType.DailyDeal }.Any(d => button.name == "Deal." + d))
				{
					button.gameObject.SetActive(false);
				}
			}

			// The engine is built after the camera so it can take that camera's CameraFit.
			GameObject engine = Engine(camera.GetComponent<CameraFit>());
			// The daily deal manager sits between the services and the camera in the activation
			// array.
			SceneKit.Activate(services.Concat(new[] { dailyDeals, camera, events, engine, ui.gameObject, CommonScene.EntryPoint(ui) }).ToArray());
		}

		/// <summary>What the windows' inspectors held beyond plain fresh objects.</summary>
		private static void Windows(UIManagerNew ui)
		{
			var settings = ui.GetComponentInChildren<SettingsWindow>(true);
			SceneKit.Set(settings, "_cardFacePickerSettings", CommonScene.Picker(CommonScene.Names<CardFaceType>()));
			SceneKit.Set(settings, "_cardBackPickerSettings", CommonScene.Picker(CommonScene.Names<CardBackType>()));
			SceneKit.Set(settings, "_backgroundPickerSettings", CommonScene.Picker(CommonScene.Names<BackgroundType>()));
			// The picker gets rows for the longest of the three lists; e.g. with 4 faces, 6 backs
			// and 5 backgrounds, it would get 6 rows.
			CommonScene.PickerRows(ui.GetComponentInChildren<PickerWindow>(true), new[] { typeof(CardFaceType), typeof(CardBackType), typeof(BackgroundType) }.Max(t => Enum.GetValues(t).Length));

			var hud = ui.GetComponentInChildren<HudWindow>(true);
			SceneKit.Values(hud, "{\"_delayBeforeTutorial\":0.5}");
			// Collects the hud's labelsGroup child into _layoutGroups.
			SceneKit.Many(hud, "_layoutGroups", "labelsGroup");
			CommonScene.HudLabels(hud, "_timer", "_moves");

			// A null term gives a label with no fixed term. The hint component goes on that
			// label's object, and its _localize takes the label's own Localize component.
			TextMeshProUGUI hintText = SceneKit.Label(hud.gameObject, "hintLabel", null);
			var hint = hintText.gameObject.AddComponent<UIHintLabel>();
			SceneKit.Set(hint, "_localize", hintText.GetComponent<I2.Loc.Localize>());
			SceneKit.Set(hud, "_hintLabel", hint);

			var rules = ui.GetComponentInChildren(Type.GetType("LanvaRa.Klondike.UI.RulesWindow, Game"), true);
			SceneKit.Label(rules.gameObject, "title", "SECTION_RULES_TITLE");
			SceneKit.Label(rules.gameObject, "text", "KLONDIKE_RULES_TEXT");

			var statistics = ui.GetComponentInChildren<StatisticsWindow>(true);
			// Cells are named after every GameStatisticsType member, which the parsing loop below
			// depends on.
			SceneKit.Many(statistics, "_cells", CommonScene.Names<GameStatisticsType>());
			foreach (StatisticsCellView cell in statistics.GetComponentsInChildren<StatisticsCellView>(true))
			{
				// Each cell's Type is parsed from its object name, so any StatisticsCellView under
				// the window whose name is not a member name makes Enum.Parse throw
				// ArgumentException.
				cell.Type = (GameStatisticsType)Enum.Parse(typeof(GameStatisticsType), cell.name);
			}

			var win = ui.GetComponentInChildren<WinWindow>(true);
			SceneKit.Set(win, "_youWonLabel", SceneKit.Label(win.gameObject, "youWon", "CONGRATS_TITLE"));
			// For each daily-deal label, the field name without its underscore names the object,
			// and Replace derives the curve field; e.g. "_youWonDailyDealLabel_2" gives the object
			// "youWonDailyDealLabel_2" and the field "_youWonDailyDealVertexCurve_2".
			foreach ((string label, string term) in new[] { ("_youWonDailyDealLabel", "CONGRATS_TITLE"), ("_youWonDailyDealLabel_2", "DAILY_DEALS_LABEL") })
			{
				TextMeshProUGUI text = SceneKit.Label(win.gameObject, label.Substring(1), term);
				var curve = text.gameObject.AddComponent<TextMeshProVertexCurve>();
				// Each curve component starts with a fresh, empty AnimationCurve.
				SceneKit.Set(curve, "_curve", new AnimationCurve());
				SceneKit.Set(win, label, text);
				SceneKit.Set(win, label.Replace("Label", "VertexCurve"), curve);
			}

			// Three tubes on each side, named by index.
			SceneKit.Many(win, "_leftTubes", "LeftTube0", "LeftTube1", "LeftTube2");
			SceneKit.Many(win, "_rightTubes", "RightTube0", "RightTube1", "RightTube2");
			// Opened from the pause menu, the calendar takes its place.
			var daily = ui.GetComponentInChildren<DailyDealWindow>(true);
			// The integer value of WindowMode.Exclusive is spliced into the JSON text.
			SceneKit.Values(daily, "{\"_mode\":" + (int)WindowMode.Exclusive + "}");
			CommonScene.Calendar(daily);
			// The winning-deal loading window gets the same exclusive mode.
			SceneKit.Values(ui.GetComponentInChildren(Type.GetType("LanvaRa.Klondike.UI.WinningDealLoaingWindow, Game"), true), "{\"_mode\":" + (int)WindowMode.Exclusive + "}");

			// Playing on several devices: the game ID is typed in a field, and its row in the settings shows it.
			var devices = ui.GetComponentInChildren<PlayOnMultipleDevicesWindow>(true);
			var disconnect = ui.GetComponentInChildren<DisconnectPlayOnMultipleDevicesWindow>(true);
			// Both windows' buttons are wired before any of them is looked up by name below.
			SceneKit.WireButtons(devices.gameObject);
			SceneKit.WireButtons(disconnect.gameObject);
			disconnect.transform.Find("Generate").gameObject.SetActive(false);
			SceneKit.Set(devices, "_doneButton", devices.transform.Find("Done").GetComponent<Button>());
			// _buttons holds Generate and Cancel, in that order.
			SceneKit.Set(devices, "_buttons", new[] { "Generate", "Cancel" }.Select(b => devices.transform.Find(b).GetComponent<Button>()).ToList());
			var input = SceneKit.Add<TMP_InputField>(devices.gameObject, "inputField");
			// The listener ignores the typed text and calls OnInputFieldChanged on each change.
			input.onValueChanged.AddListener(_ => devices.OnInputFieldChanged());
			SceneKit.Set(devices, "_inputField", input);
			// The game ID row is a child of the settings window, and its gameId text component
			// becomes _gameIdLabel.
			GameObject idRow = SceneKit.Child(settings, "gameIdRow");
			SceneKit.Set(settings, "_gameIdRow", idRow);
			SceneKit.Set(settings, "_gameIdLabel", SceneKit.Add<TextMeshProUGUI>(idRow, "gameId"));
		}

		private static GameObject Engine(CameraFit cameraFit)
		{
			var engine = CommonScene.Engine<KlondikeCardEngine, DeckPositionManager>(cameraFit, Enumerable.Range(0, 52));
			GameObject root = engine.gameObject;
			// Seven tableau piles and four foundations; this engine sets no free cell count.
			SceneKit.Values(engine, "{\"_tableauCellsCount\":7,\"_foundationCellsCount\":4}");
			SceneKit.Set(engine, "_deckPrefab", CommonScene.Deck<Deck>("KlondikeTableau"));
			SceneKit.Set(engine, "_foundationPrefab", CommonScene.Deck<Deck>("KlondikeFoundation"));
			// The stock gets its recycle sign renderer and both sprites before it is given to the
			// engine as _dealer.
			var stock = CommonScene.Deck<KlondikeDealerDeck>("Stock", root.transform);
			SceneKit.Set(stock, "_recycleSign", SceneKit.Add<SpriteRenderer>(stock.gameObject, "RecycleSign"));
			SceneKit.Set(stock, "_recycle", SceneKit.Art("Recycle"));
			SceneKit.Set(stock, "_cross", SceneKit.Art("Cross"));
			SceneKit.Set(engine, "_dealer", stock);
			// The waste pile is an ExtraDeck under the engine's root.
			SceneKit.Set(engine, "_extraDeal", CommonScene.Deck<ExtraDeck>("Waste", root.transform));
			SceneKit.Set(engine, "_hintHighlight", SceneKit.Add<SpriteRenderer>(root, "HintHighlight"));

			// Only flyAndRotate is passed, set to false, and there is no overlay argument.
			return CommonScene.Board(engine, Layout, flyAndRotate: false);
		}

		/// <summary>
		/// Where each kind of pile lies, in portrait and landscape (a 10-unit-high view): in portrait
		/// the stock, waste and foundations in a row above the tableau; in landscape the stock and
		/// waste on one side and the foundations down the other.
		/// </summary>
		private static readonly string Layout = "{\"_deckLayoutParams\":["
			+ Pile(DeckType.Dealer, -2.34f, -0.6f, 0, -6.5f, -0.6f, 0)
			+ "," + Pile(DeckType.ExtraDeal, -1.56f, -0.6f, 0, -6.5f, -2.6f, 0)
			+ "," + Pile(DeckType.Foundation, 0, -0.6f, 0.78f, 6.5f, -0.6f, 0, -1.2f)
			+ "," + Pile(DeckType.Tableau, -2.34f, -1.8f, 0.78f, -2.7f, -0.6f, 0.9f)
			+ "]}";

		/// <summary>
		/// Like FreeCell's Pile, but the landscape entry also takes a vertical spacing, which
		/// defaults to 0; the portrait vertical spacing is always 0. In portrait, the stock at
		/// -2.34 and the waste at -1.56 sit one 0.78 step apart, and the foundations run from 0 to
		/// 2.34, the same right edge as seven tableau piles from -2.34. In landscape the
		/// foundations pass -1.2, so from y -0.6 they would step to -1.8, -3.0 and -4.2 at x 6.5.
		/// </summary>
		private static string Pile(DeckType type, float x, float y, float spaceX, float landscapeX, float landscapeY, float landscapeSpaceX, float landscapeSpaceY = 0)
		{
			// The invariant culture keeps a dot as the decimal separator, so the JSON parses on
			// any machine.
			string param(float px, float py, float sx, float sy) => FormattableString.Invariant(
				$"{{\"_startPos\":{{\"x\":{px},\"y\":{py}}},\"_spacing\":{{\"x\":{sx},\"y\":{sy}}}}}");
			return $"{{\"_deckType\":{(int)type},\"_portraitParam\":{param(x, y, spaceX, 0)},\"_landscapeParam\":{param(landscapeX, landscapeY, landscapeSpaceX, landscapeSpaceY)}}}";
		}
	}
}
