/*
 * Builds through SceneKit the objects that the game scenes share: services, audio, camera, window
 * canvas, card prefabs, piles, win animations and entry point. Every root comes from
 * SceneKit.Root, so it starts inactive until SceneKit.Activate wakes it. Prefabs hang under one
 * container that is made on first use and survives scene loads. Calls have an order: Ui makes the
 * canvas, the game then sets its own window references, and FinishUi wires buttons and fills what
 * is still empty. Engine comes before Board, which adds the cards and win animation to the
 * engine's object. Inspector values go in as JSON through SceneKit.Values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LanvaRa.Common;
using LanvaRa.CrossPromo;
using LanvaRa.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
	/// <summary>
	/// The scene parts every game shares: the services, camera, event system, the window canvas, the
	/// cards and the entry point.
	/// </summary>
	public static class CommonScene
	{
		/// <summary>
		/// Container of every prefab made by Prefab. It is null until the first call and is shared
		/// by all games built in the process.
		/// </summary>
		private static GameObject _prefabs;

		/// <summary>
		/// A prefab: active itself under a container that never wakes and outlives scene loads.
		/// </summary>
		public static GameObject Prefab(string name, params Type[] components)
		{
			// Unity's bool test also treats a destroyed container as missing, so a destroyed
			// container is rebuilt.
			if (!_prefabs)
			{
				// The container stays inactive, so prefabs under it never wake, even though each
				// keeps its own active flag on.
				_prefabs = SceneKit.Root("Prefabs");
				Object.DontDestroyOnLoad(_prefabs);
			}

			// Names are not checked, so a second call with the same name adds a second object
			// beside the first.
			return SceneKit.Child(_prefabs, name, components);
		}

		/// <summary>The statistics prefab of a game, saved under its name.</summary>
		public static T Statistics<T>(string game) where T : StatisticsManager
		{
			// For a game named Solo, the prefab object is named SoloStatistics.
			var statistics = Prefab(game + "Statistics", typeof(T)).GetComponent<T>();
			// FromJsonOverwrite replaces only these two fields. For Solo the JSON is
			// {"_fileName":"SoloStatistics","_projectName":"Solo"}.
			SceneKit.Values(statistics, $"{{\"_fileName\":\"{game}Statistics\",\"_projectName\":\"{game}\"}}");
			return statistics;
		}

		/// <summary>A game's engine with its clock, touch input and pile layout, made of the cards in order.</summary>
		public static TEngine Engine<TEngine, TLayout>(CameraFit cameraFit, IEnumerable<int> cards) where TEngine : CardEngine where TLayout : DeckPositionManager
		{
			// The layout component is added before the engine. The root is inactive, so neither
			// component wakes yet.
			var engine = SceneKit.Root(typeof(TEngine).Name, typeof(TLayout), typeof(TEngine)).GetComponent<TEngine>();
			SceneKit.Set(engine, "_cameraFit", cameraFit);
			// A Timer is not in the list given to Root, so GetComponent finds one only if adding
			// TEngine brought it along.
			SceneKit.Set(engine, "_timer", engine.GetComponent<Timer>());
			SceneKit.Set(engine, "_deckPositionManager", engine.GetComponent<TLayout>());
			// The deal order is copied into a new list here, so a lazy sequence is evaluated once,
			// and later changes to the caller's collection don't reach the engine.
			SceneKit.Set(engine, "_previousDealCardsOrder", cards.ToList());
			return engine;
		}

		/// <summary>The HUD's score, time and moves labels; those named go in its labels panel.</summary>
		public static void HudLabels(UIWindow hud, params string[] inPanel)
		{
			var panel = SceneKit.Add<UIElement>(hud.gameObject, "labelsPanel");
			SceneKit.Set(hud, "_labelsPanel", panel);
			// Each pair joins a HUD field to the localization term of its title. The field without
			// its underscore names the label object, so "_moves" gives "moves".
			foreach ((string field, string term) in new[] { ("_score", "SCORE_LABEL"), ("_timer", "TIME_LABEL"), ("_moves", "MOVES_LABEL") })
			{
				// Membership is tested on the underscored field names: HudLabels(hud, "_score")
				// puts only the score label in the panel, and "score" would match nothing.
				var label = SceneKit.Add<UILabel>(inPanel.Contains(field) ? panel.gameObject : hud.gameObject, field.Substring(1));
				SceneKit.Set(label, "_title", SceneKit.Label(label.gameObject, "title", term));
				SceneKit.Set(hud, field, label);
			}
		}

		/// <summary>
		/// The service manager and the other objects that live for the whole run. The profile's
		/// game values (achievements, leaderboards) come as inspector JSON.
		/// </summary>
		public static GameObject[] Services(StatisticsManager statisticsPrefab, string game, string profile = "{}")
		{
			GameObject services = SceneKit.Root("ServiceManager", typeof(ServiceManager));
			var manager = services.GetComponent<ServiceManager>();
			// The statistics prefab is referenced, not instantiated.
			SceneKit.Set(manager, "_statisticsManager", statisticsPrefab);
			SceneKit.Set(manager, "_promoController", Promo());
			var projectProfile = ScriptableObject.CreateInstance<ProjectProfile>();
			// The game's defaults go in first, and then the caller's JSON. Overwriting leaves
			// fields that a JSON omits untouched, so a caller passing the output of Goals replaces
			// only the achievements and leaderboards.
			SceneKit.Values(projectProfile, Profile(game));
			SceneKit.Values(projectProfile, profile);
			// Fill runs with no owner object, so Unity-object fields left empty on the asset stay
			// null, while strings, lists and serializable classes get fresh values.
			SceneKit.Fill(projectProfile);
			SceneKit.Set(manager, "_profile", projectProfile);
			SceneKit.Fill(services);
			// Promo, called above, has already created the container, so it is not null here. Only
			// prefabs existing at this moment are filled.
			SceneKit.Fill(_prefabs);
			PaperPlaneTools.RateBox.Instance.Init("https://example.com/store/" + game);

			GameObject audio = SceneKit.Root("AudioPlayer", typeof(AudioPlayer));
			SceneKit.Set(audio.GetComponent<AudioPlayer>(), "_clips", Clips());
			// The AudioSource is read with GetComponent, so it is found only if adding AudioPlayer
			// brought one.
			SceneKit.Set(audio.GetComponent<AudioPlayer>(), "_source", audio.GetComponent<AudioSource>());
			GameObject dispatcher = SceneKit.Root("UnityMainThreadDispatcher", typeof(UnityMainThreadDispatcher));
			// Activate wakes roots in the order given, so this order is the order the services
			// wake.
			return new[] { services, audio, dispatcher };
		}

		/// <summary>The cross-promotion popup: its own canvas, hidden until a promo shows.</summary>
		private static PromoController Promo()
		{
			// The RectTransform is added first so that Child gives every child of the controller a
			// RectTransform too.
			var controller = Prefab("PromoController", typeof(RectTransform), typeof(Canvas), typeof(PromoController)).GetComponent<PromoController>();
			GameObject view = SceneKit.Child(controller, "PromoView", typeof(CanvasGroup), typeof(PromoView));
			SceneKit.Set(controller, "_promoView", view.GetComponent<PromoView>());
			// Fill must run before the two lookups below: it creates the label children, and
			// without it Get would return null and Press would fail on it.
			SceneKit.Fill(view);
			SceneKit.Press(SceneKit.Get<Component>(view.GetComponent<PromoView>(), "_okLabel"), controller.HandleOkClicked);
			SceneKit.Press(SceneKit.Get<Component>(view.GetComponent<PromoView>(), "_cancelLabel"), controller.HandleCancelClicked);
			// Only the view is hidden; the controller stays active under the inactive container.
			view.SetActive(false);
			return controller;
		}

		/// <summary>
		/// Orthographic main camera with a background child of type T that holds the given number
		/// of back tile sprites, named Background_1 to Background_n; keepsSize sets the
		/// background's _needSaveSize flag.
		/// </summary>
		public static GameObject Camera<T>(int backgrounds, bool keepsSize = false) where T : BackgroundBehaviour
		{
			GameObject camera = SceneKit.Root("Main Camera", typeof(Camera), typeof(CameraFit));
			camera.tag = "MainCamera";
			camera.transform.position = new Vector3(0, 0, -10);
			var view = camera.GetComponent<Camera>();
			view.orthographic = true;
			// Size 5 shows 10 world units of height, centred on the origin.
			view.orthographicSize = 5;
			GameObject background = SceneKit.Child(camera, "Background", typeof(SpriteRenderer), typeof(T));
			// Local z 20 below a camera at z -10 puts the background at world z 10, behind a board
			// at z 0.
			background.transform.localPosition = new Vector3(0, 0, 20);
			SceneKit.Set(background.GetComponent<T>(), "_backTiles", SceneKit.Art("Background", backgrounds));
			if (keepsSize)
			{
				SceneKit.Set(background.GetComponent<T>(), "_needSaveSize", true);
			}

			// Fill runs last, so only references still empty after the lines above get new
			// objects.
			SceneKit.Fill(camera);
			return camera;
		}

		public static GameObject EventSystem()
		{
			return SceneKit.Root("EventSystem", typeof(EventSystem));
		}

		/// <summary>The window canvas: a UIManagerNew with the windows given, the first the default.</summary>
		public static UIManagerNew Ui(params Type[] windows)
		{
			// The canvas gets a RectTransform, so each window child gets one from Child and the
			// cast below holds.
			GameObject canvas = SceneKit.Root("Canvas", typeof(RectTransform), typeof(Canvas), typeof(UIManagerNew));
			var manager = canvas.GetComponent<UIManagerNew>();
			var list = new List<UIWindow>();
			foreach (Type type in windows)
			{
				GameObject window = SceneKit.Child(canvas, type.Name, typeof(CanvasGroup), type);
				var rect = (RectTransform)window.transform;
				// Anchors spanning 0 to 1 with a zero size delta make each window cover the whole
				// canvas.
				rect.anchorMin = Vector2.zero;
				rect.anchorMax = Vector2.one;
				rect.sizeDelta = Vector2.zero;
				list.Add((UIWindow)window.GetComponent(type));
			}

			SceneKit.Set(manager, "_rectTransform", canvas.transform);
			SceneKit.Set(manager, "_rootCanvas", canvas.GetComponent<Canvas>());
			SceneKit.Set(manager, "_windowBase", list.ToArray());
			// The first window type becomes the default; calling Ui with no types throws here,
			// because the list is empty.
			SceneKit.Set(manager, "_defaultwindow", list[0]);
			return manager;
		}

		/// <summary>Wires the canvas once the game's own references are set.</summary>
		public static void FinishUi(UIManagerNew manager)
		{
			// This runs after the game has set its own references, so WireButtons skips handler
			// names that already have a child and Fill completes only what is still empty.
			SceneKit.WireButtons(manager.gameObject);
			SceneKit.Fill(manager.gameObject);
			// The default window stays; the back key on it runs its exit handler.
			var hud = SceneKit.Get<UIWindow>(manager, "_defaultwindow");
			SceneKit.Set(hud, "_isEscapable", false);
			// Lookup is by name, so a default window without a public HandleExitClicked gets no
			// escape handler.
			MethodInfo exit = hud.GetType().GetMethod("HandleExitClicked");
			if (exit != null)
			{
				var onEscape = new UnityEngine.Events.UnityEvent();
				// A persistent listener is stored in the event's serialized list, as an inspector
				// binding would be.
				UnityEditor.Events.UnityEventTools.AddPersistentListener(onEscape, () => exit.Invoke(hud, null));
				SceneKit.Set(manager, "_onEscape", onEscape);
			}

			// Passing true also reaches alert windows that are inactive.
			foreach (AlertWindow alert in manager.GetComponentsInChildren<AlertWindow>(true))
			{
				SceneKit.Press(SceneKit.Get<UIButton>(alert, "_okButton"), alert.HandleOkButtonClicked);
				SceneKit.Press(SceneKit.Get<UIButton>(alert, "_cancelButton"), alert.HandleCancelButtonClicked);
			}

			foreach (Graphic graphic in manager.GetComponentsInChildren<Graphic>(true))
			{
				// Filled-in graphics are decoration: only buttons take the pointer.
				graphic.raycastTarget = false;
			}
		}

		/// <summary>Picker rows, one for each name, indexed in order, with blank icons.</summary>
		public static PickerSettings Picker(params string[] names)
		{
			var settings = ScriptableObject.CreateInstance<PickerSettings>();
			// Picker("Easy", "Hard") gives
			// [{"_name":"Easy","_term":"Easy","_index":0},{"_name":"Hard","_term":"Hard","_index":1}],
			// so each name doubles as its localization term.
			string items = string.Join(",", names.Select((n, i) => $"{{\"_name\":\"{n}\",\"_term\":\"{n}\",\"_index\":{i}}}"));
			SceneKit.Values(settings, "{\"_pickerItems\":[" + items + "]}");
			// Values must run first so the rows exist. Each row then gets a one-pixel sprite named
			// after it, used for both icons.
			foreach (PickerItem item in settings.PickerItems)
			{
				SceneKit.Set(item, "_icon", SceneKit.Art(item.Name));
				SceneKit.Set(item, "_settingsIcon", SceneKit.Art(item.Name));
			}

			return settings;
		}

		/// <summary>A picker window's rows: toggles in its group, named Row1, Row2, …</summary>
		public static void PickerRows(UIWindow picker, int count)
		{
			// Count 3 makes children Row1, Row2 and Row3 stored in _toggles, and count 0 stores an
			// empty list. Set turns the list into an array if the field is one.
			SceneKit.Many(picker, "_toggles", Enumerable.Range(1, count).Select(i => "Row" + i).ToArray());
			var group = SceneKit.Add<ExtensionsToggleGroup>(picker.gameObject, "ToggleGroup");
			SceneKit.Set(picker, "_toggleGroup", group);
			// The field is read back as a List, so a _toggles array would fail this cast.
			foreach (ExtensionsToggle toggle in SceneKit.Get<List<ExtensionsToggle>>(picker, "_toggles"))
			{
				toggle.group = group;
			}
		}

		public static string[] Names<T>() where T : Enum
		{
			// Enum.GetNames returns the names sorted by value; it suits Picker or Rows.
			return Enum.GetNames(typeof(T));
		}

		public static GameObject EntryPoint(UIManagerNew manager)
		{
			GameObject entry = SceneKit.Root("EntryPoint", typeof(EntryPoint));
			// The entry point only holds the canvas manager; the root stays inactive until
			// activated.
			SceneKit.Set(entry.GetComponent<EntryPoint>(), "_uiManagerNew", manager);
			return entry;
		}

		/// <summary>
		/// The card prefabs: a card with its collider and basis, a face per rank for each face style,
		/// and the backs.
		/// </summary>
		private static void Cards(CardCreator creator, int backs)
		{
			GameObject cardObject = Prefab("Card", typeof(Card));
			// 0.7 by 1 world units, the same size as the basis sprite below and every pile
			// collider made by Deck.
			cardObject.GetComponent<BoxCollider2D>().size = new Vector2(0.7f, 1f);
			var basis = SceneKit.Add<SpriteRenderer>(cardObject, "Basis");
			basis.sprite = SceneKit.Art("Basis");
			basis.size = new Vector2(0.7f, 1f);
			SceneKit.Set(cardObject.GetComponent<Card>(), "_basis", basis);

			var decks = new List<CardDeck>();
			// One CardDeck for each face style, holding one face prefab per rank named by joining
			// the two enum values.
			foreach (CardFaceType faceType in Enum.GetValues(typeof(CardFaceType)))
			{
				var deck = ScriptableObject.CreateInstance<CardDeck>();
				var faces = new List<CardFace>();
				foreach (CardRank rank in Enum.GetValues(typeof(CardRank)))
				{
					GameObject face = Prefab($"{faceType}{rank}", typeof(CardFace));
					var views = new List<CardView>
					{
						SceneKit.Child(face, "Rank", typeof(RankView)).GetComponent<RankView>(),
						SceneKit.Child(face, "Suit", typeof(SuitView)).GetComponent<SuitView>(),
					};
					SceneKit.Set(face.GetComponent<CardFace>(), "_views", views);
					SceneKit.Set(face.GetComponent<CardFace>(), "_overlay", SceneKit.Child(face, "Overlay", typeof(SpriteRenderer)));
					faces.Add(face.GetComponent<CardFace>());
				}

				var sprites = new CardSprites();
				// Counts are fixed at 13 rank sprites per colour and 4 suit sprites, whatever the
				// enums hold; names run from _1, such as Suit_1 to Suit_4.
				SceneKit.Set(sprites, "_redRanksSprites", SceneKit.Art(faceType + "Red", 13));
				SceneKit.Set(sprites, "_blackRanksSprites", SceneKit.Art(faceType + "Black", 13));
				SceneKit.Set(sprites, "_suitsSprites", SceneKit.Art("Suit", 4));
				// Fill skips value types and prefab-named fields but not this list, so it is set
				// empty here explicitly.
				SceneKit.Set(sprites, "_facesSprites", new List<CardSprites.FacesList>());
				SceneKit.Set(deck, "_prefabs", faces);
				SceneKit.Set(deck, "_sprites", sprites);
				decks.Add(deck);
			}

			SceneKit.Set(creator, "_cardPrefab", cardObject.GetComponent<Card>());
			SceneKit.Set(creator, "_cardDecks", decks);
			// Fill never fills fields whose name contains "prefab", so every prefab reference on
			// the creator is set by hand.
			SceneKit.Set(creator, "_cardBackPrefab", Prefab("Back", typeof(BackView)).GetComponent<BackView>());
			SceneKit.Set(creator, "_cardBackSprites", SceneKit.Art("CardBack", backs));
			SceneKit.Set(creator, "_overlayPrefab", Prefab("Overlay", typeof(SpriteRenderer)));
		}

		/// <summary>
		/// The end of a board: its card creator and cards (with overlays if asked), its win animation
		/// (cards fly and turn, else along a figure's path), its pile layout; then the rest filled in.
		/// </summary>
		public static GameObject Board(CardEngine engine, string layout, bool flyAndRotate, bool overlay = false)
		{
			GameObject root = engine.gameObject;
			var creator = SceneKit.Add<CardCreator>(root, "CardCreator");
			// One back sprite is made for each CardBackType value.
			Cards(creator, Enum.GetValues(typeof(CardBackType)).Length);
			SceneKit.Set(creator, "_isAddOverlay", overlay);
			SceneKit.Set(engine, "_cardCreator", creator);
			// Cards ran above, so the creator's back prefab exists for the fly-and-turn animation
			// to reuse.
			SceneKit.Set(engine, "_winAnimationManager", flyAndRotate ? FlyAndRotate(root, creator) : WinAnimations(root));
			// GetComponent with the base type finds the TLayout added in Engine, and the layout
			// JSON overwrites only the fields it names.
			SceneKit.Values(root.GetComponent<DeckPositionManager>(), layout);
			// Fill comes last: references still empty on the engine, creator and animations get
			// new children, or the scene's single instance for shared types such as CameraFit.
			SceneKit.Fill(root);
			return root;
		}

		/// <summary>Statistics rows of a list field, each showing the statistics property it names.</summary>
		public static void Rows(Component owner, string field, string prefix, params string[] properties)
		{
			// With prefix "Row" and properties "Wins" and "Played", the children are RowWins and
			// RowPlayed.
			SceneKit.Many(owner, field, properties.Select(p => prefix + p).ToArray());
			foreach (UIRow row in SceneKit.Get<IEnumerable<UIRow>>(owner, field))
			{
				// Stripping the prefix from the row name recovers the property, so RowWins shows
				// "Wins".
				SceneKit.Set(row, "_propertyName", row.name.Substring(prefix.Length));
				SceneKit.Set(row, "_valueLabel", SceneKit.Add<TMPro.TextMeshProUGUI>(row.gameObject, "value"));
			}
		}

		/// <summary>The win animation where the cards fly and turn, with their backs.</summary>
		private static WinAnimationsManager FlyAndRotate(GameObject parent, CardCreator creator)
		{
			var manager = SceneKit.Add<WinAnimationsManager>(parent, "WinAnimationsManager");
			var fly = SceneKit.Add<WinAnimationFlyAndRotate>(manager.gameObject, "FlyAndRotate");
			// The flight path runs through two points, (0, 3, 0) then (0, -3, 0).
			SceneKit.Values(fly, "{\"_waitBetweenFly\":0.02,\"_waitBetweenGroup\":0.1,\"_pathPoints\":[{\"x\":0,\"y\":3,\"z\":0},{\"x\":0,\"y\":-3,\"z\":0}]}");
			SceneKit.Set(fly, "_cardBackgroundPrefab", SceneKit.Get<BackView>(creator, "_cardBackPrefab"));
			SceneKit.Set(manager, "_winAnimation", fly);
			return manager;
		}

		/// <summary>The win animations: cards fly along a figure's path.</summary>
		private static WinAnimationsManager WinAnimations(GameObject parent)
		{
			var manager = SceneKit.Add<WinAnimationsManager>(parent, "WinAnimationsManager");
			var figures = SceneKit.Add<WinAnimationFigures>(manager.gameObject, "Figures");
			var figure = ScriptableObject.CreateInstance<LanvaRa.Klondike.WinAnimation>();
			// One figure asset with duration 3 and cards scaled to 0.6 on x and y.
			SceneKit.Values(figure, "{\"_duration\":3,\"_cardScale\":{\"x\":0.6,\"y\":0.6,\"z\":1}}");
			SceneKit.Set(figures, "_winAnimations", new List<LanvaRa.Klondike.WinAnimation> { figure });
			SceneKit.Set(manager, "_winAnimation", figures);
			return manager;
		}

		/// <summary>
		/// A daily deal window's calendar: weekday labels, a day prefab that is a button, and the
		/// window's own raycaster that the calendar reads swipes with.
		/// </summary>
		public static Calendar Calendar(UIWindow window)
		{
			// The window gets its own Canvas and GraphicRaycaster, which the calendar reads swipes
			// with.
			window.gameObject.AddComponent<Canvas>();
			window.gameObject.AddComponent<GraphicRaycaster>();
			var calendar = SceneKit.Add<Calendar>(window.gameObject, "calendar");
			SceneKit.Set(window, "_calendar", calendar);
			// Seven weekday labels named Weekday0 to Weekday6, with no term, stored as their
			// Localize components.
			SceneKit.Set(calendar, "_daysOfWeek", Enumerable.Range(0, 7).Select(i => SceneKit.Label(calendar.gameObject, "Weekday" + i, null).GetComponent<I2.Loc.Localize>()).ToList());
			// Landscape and portrait parameters are built alike, each as a child named after its
			// field without the underscore.
			foreach (string field in new[] { "_dailyLandscapeCupParams", "_dailyPortraitCupParams" })
			{
				// The month and day label is one text, its month filled by its own Localize.
				var cup = SceneKit.Add<DailyCupParams>(calendar.gameObject, field.Substring(1));
				SceneKit.Set(calendar, field, cup);
				TMPro.TextMeshProUGUI monthDay = SceneKit.Label(cup.gameObject, "monthDayText", null);
				SceneKit.Set(cup, "_monthDayText", monthDay);
				SceneKit.Set(cup, "_monthDayLocalize", monthDay.GetComponent<I2.Loc.Localize>());
			}

			// The RectTransform comes first so that the date, passed and mark children get
			// RectTransforms as well.
			var item = Prefab("Day", typeof(RectTransform), typeof(CalendarItem)).GetComponent<CalendarItem>();
			SceneKit.Set(item, "_dateText", SceneKit.Add<TMPro.TextMeshProUGUI>(item.gameObject, "date"));
			SceneKit.Set(item, "_button", item.gameObject.AddComponent<Button>());
			// Set stored the Button above, and Press attaches OnClick to that same Button.
			SceneKit.Press(item, item.OnClick);
			SceneKit.Set(item, "_passed", SceneKit.Add<Image>(item.gameObject, "passed"));
			// The passed image carries a child text reading "passed".
			SceneKit.Add<TMPro.TextMeshProUGUI>(SceneKit.Get<Component>(item, "_passed").gameObject, "mark").text = "passed";
			SceneKit.Fill(item.gameObject);
			// The field name contains "prefab", so Fill would leave it empty; it is set by hand.
			SceneKit.Set(calendar, "_calendarItemPrefab", item);
			return calendar;
		}

		/// <summary>A pile: its collider, its highlight and its suit effect.</summary>
		public static T Deck<T>(string name, Transform parent = null) where T : Deck
		{
			// Without a parent, the pile becomes a prefab under the container; with one, it
			// becomes that parent's child.
			GameObject deck = parent == null ? Prefab(name, typeof(T)) : SceneKit.Child(parent.gameObject, name, typeof(T));
			deck.GetComponent<BoxCollider2D>().size = new Vector2(0.7f, 1f);
			var highlight = SceneKit.Add<SpriteRenderer>(deck, "Highlight");
			// White at zero alpha: the highlight is invisible until its colour changes.
			highlight.color = new Color(1, 1, 1, 0);
			SceneKit.Set(deck.GetComponent<T>(), "_highlight", highlight);
			var effect = SceneKit.Add<SuitEffect>(deck, "SuitEffect");
			// Four children Suit0 to Suit3, stored as a GameObject array.
			SceneKit.Set(effect, "_suitObjects", Enumerable.Range(0, 4).Select(i => SceneKit.Child(effect, "Suit" + i)).ToArray());
			return deck.GetComponent<T>();
		}

		/// <summary>
		/// The profile's achievements (id, required count, condition, incremental) and leaderboards,
		/// each signed in under its own id.
		/// </summary>
		public static string Goals((string id, int count, ConditionType condition, bool incremental)[] achievements, params string[] leaderboards)
		{
			// Each id is wrapped in a PlatformData list with a single entry holding the id.
			string gsId(string id) => "{\"PlatformData\":[{\"Platform\":1,\"Data\":\"" + id + "\"}]}";
			// For one achievement ("win", 1, c, false) and leaderboard "best", this gives
			// {"_achievements":[{"_id":"win","_requiredCount":1,"_gsId":…,"_condition":(int)c,"_incremental":false}],"_leaderboards":[{"_id":"best","_gsId":…}]};
			// empty inputs give empty lists.
			return "{\"_achievements\":[" + string.Join(",", achievements.Select(a => $"{{\"_id\":\"{a.id}\",\"_requiredCount\":{a.count},\"_gsId\":{gsId(a.id)},\"_condition\":{(int)a.condition},\"_incremental\":{(a.incremental ? "true" : "false")}}}"))
				+ "],\"_leaderboards\":[" + string.Join(",", leaderboards.Select(l => $"{{\"_id\":\"{l}\",\"_gsId\":{gsId(l)}}}")) + "]}";
		}

		private static List<AudioClip> Clips()
		{
			string[] names = { "CardDraw", "CardMove", "CardOpen", "CardRun", "Hint", "MoveFoundation", "Shuffle", "StockShift", "UndoMove", "Victory", "WrongMove" };
			// Each clip is one sample, mono, at 44100 Hz, not streamed, and named after its sound;
			// the list order follows the names.
			return names.Select(n => AudioClip.Create(n, 1, 1, 44100, false)).ToList();
		}

		private static string Profile(string game)
		{
			// Wraps a value in a PlatformData list with a single entry, the same shape that Goals
			// uses.
			string android(string value) => "{\"PlatformData\":[{\"Platform\":1,\"Data\":\"" + value + "\"}]}";
			string link = "https://example.com/" + game;
			// Every ad and app id gets this one-entry shape with a fixed word, version is "1.0"
			// and build 1. The links share one base per game and differ only in their suffix; the
			// caller's profile JSON can overwrite any of them.
			return "{\"_bundleId\":\"com.example." + game + "\",\"_version\":\"1.0\",\"_build\":1,"
				+ "\"_phonePortraitBanner\":" + android("banner") + ",\"_phoneLandscapeBanner\":" + android("banner")
				+ ",\"_tabletPortraitBanner\":" + android("banner") + ",\"_tabletLandscapeBanner\":" + android("banner")
				+ ",\"_phonePortraitInterstitial\":" + android("interstitial") + ",\"_phoneLandscapeInterstitial\":" + android("interstitial")
				+ ",\"_tabletPortraitInterstitial\":" + android("interstitial") + ",\"_tabletLandscapeInterstitial\":" + android("interstitial")
				+ ",\"_rewarded\":" + android("rewarded") + ",\"_admobAppId\":" + android("app") + ",\"_admobNativeAdId\":" + android("native")
				+ ",\"_nativeAdsId\":" + android("native") + ",\"_publisherPageLink\":" + android(link + "/publisher")
				+ ",\"_localizedNameKey\":\"App_Name\",\"_shareLink\":\"" + link + "/share\",\"_removeAdsLink\":\"" + link + "/remove-ads\""
				+ ",\"_privacyPolicyLink\":\"" + link + "/privacy\",\"_twitterLink\":\"" + link + "/twitter\",\"_fbPageLink\":\"" + link + "/facebook\""
				+ ",\"_supportEmail\":\"support@example.com\",\"_itunesRateLink\":\"" + link + "/rate\",\"_videoTutorialLink\":\"" + link + "/video\"}";
		}
	}
}
