/*
 * Drives one run of a card game by text commands. The constructor looks up the game's scene
 * builder, resets the simulation into the data folder, sets a portrait screen, loads scene 0 and
 * lets the start play out. Execute turns each line into simulated touches, button presses, toggle
 * changes, keys or dialog answers, then advances game time by Settle. Show renders the open
 * windows, the board and any requests made outside the app as text. Controls are found through
 * OpenWindows, which reads the UI manager's private window stack, and a bad command surfaces as an
 * ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Assets.SimpleAndroidNotifications;
using LanvaRa.Common;
using LanvaRa.UI;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
	/// <summary>
	/// One run of a game: the player's start, then the commands a user gives, one a line.
	/// </summary>
	public class Session
	{
		/// <summary>Game time that passes after each input, so its animations play out.</summary>
		public const float Settle = 0.75f;

		/// <summary>
		/// Keys use the dictionary's default ordinal, case-sensitive comparison, so "Spider" is
		/// rejected as an unknown game.
		/// </summary>
		public static readonly Dictionary<string, Action> Games = new Dictionary<string, Action>
		{
			{ "pyramid", PyramidScenes.Register },
			{ "klondike", KlondikeScenes.Register },
			{ "spider", SpiderScenes.Register },
			{ "freecell", FreeCellScenes.Register },
		};

		public bool IsQuit { get; private set; }

		public Session(string game, string dataPath)
		{
			if (!Games.TryGetValue(game, out Action register))
			{
				throw new ArgumentException("unknown game " + game);
			}

			Directory.CreateDirectory(dataPath);
			Simulation.Reset(dataPath);
			Screen.SetResolution(1080, 1920, true);
			// register must run before LoadScene(0), because it is what puts a builder at index 0
			// (SpiderScenes registers its Game there).
			register();
			SceneManager.LoadScene(0);
			// This first settle lets the scene's start-up animations finish before the first
			// command arrives.
			Simulation.Run(Settle);
		}

		public string Execute(string line)
		{
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			// A blank or whitespace-only line returns an empty string and does not advance time.
			if (words.Length == 0)
			{
				return string.Empty;
			}

			string argument = words.Length > 1 ? words[1] : null;
			switch (words[0])
			{
				case "tap":
					// A tap with no argument lands on an empty spot of the board. Press and
					// release each take their own frame.
					Vector3 point = argument == null ? EmptyPoint() : Position(argument);
					Press(point, true);
					Press(point, false);
					break;
				case "drag":
					Drag(Position(argument), Position(words[2]));
					break;
				case "click":
					// The button is invoked directly by name or caption rather than hit by a
					// pointer, so where it lies on screen does not matter.
					Button button = Find<Button>(argument);
					Handle(() => button.onClick.Invoke());
					break;
				case "toggle":
					// A missing third word means on, and any third word other than "on" means off:
					// "toggle Sound" turns it on, "toggle Sound off" turns it off.
					Handle(() => SetToggle(argument, words.Length < 3 || words[2] == "on"));
					break;
				case "pick":
					// The pick is 1-based within the last entry of OpenWindows, which is the top
					// window or a cross-promotion popup when one is shown: "pick 2" selects the
					// second ExtensionsToggle.
					ExtensionsToggle row = OpenWindows().Last().GetComponentsInChildren<ExtensionsToggle>()[int.Parse(argument) - 1];
					Handle(() => row.isOn = true);
					break;
				case "type":
					TMP_InputField field = Find<TMP_InputField>(argument);
					Handle(() => field.text = words.Length > 2 ? words[2] : string.Empty);
					break;
				case "answer":
					PaperPlaneTools.Alert.Press(argument);
					break;
				case "back":
					Input.PressKey(KeyCode.Escape);
					break;
				case "rotate":
					Screen.SetResolution(Screen.height, Screen.width, true);
					break;
				case "wait":
					// The invariant culture makes "1.5" parse the same in every locale. wait
					// returns early, so no extra Settle is added to the time it asks for.
					Simulation.Run(float.Parse(argument, System.Globalization.CultureInfo.InvariantCulture));
					return string.Empty;
				case "show":
					return Show();
				case "quit":
					// Quitting pauses the simulation and returns before the settle at the end of
					// the switch.
					Simulation.Pause(true);
					IsQuit = true;
					return string.Empty;
				case "notify":
					return Notify(int.Parse(argument));
				default:
					return "unknown command: " + words[0];
			}

			// Only the commands that break out of the switch reach this point, each followed by
			// Settle seconds of game time before the quit flag is checked.
			Simulation.Run(Settle);
			return Application.QuitRequested ? "the game quit" : string.Empty;
		}

		#region Input

		/// <summary>
		/// The app goes to the background, where it schedules its reminders, and the user opens it
		/// again from the one with this id.
		/// </summary>
		private static string Notify(int id)
		{
			// The lookup happens while the app is paused, that is, in the background where it
			// schedules its reminders.
			Simulation.Pause(true);
			NotificationParams notification = NotificationManager.Scheduled.FirstOrDefault(n => n.Id == id);
			if (notification != null)
			{
				// The launch notification is set only for an id that is scheduled, and play
				// resumes either way before the missing-id error is thrown.
				NotificationManager.LaunchNotification = new NotificationCallback { Id = id };
			}

			Simulation.Pause(false);
			Simulation.Run(Settle);
			// The due time shown is the current clock plus the notification's delay.
			return notification == null ? throw new ArgumentException($"no notification {id} is scheduled")
				: $"opened from notification {id} due {DateTime.Now + notification.Delay:yyyy-MM-dd HH:mm}: {notification.Title}: {notification.Message}";
		}

		/// <summary>As the event system does, an exception of a handler is logged and play goes on.</summary>
		private static void Handle(Action input)
		{
			try
			{
				input();
			}
			catch (Exception e) when (!(e is ArgumentException))
			{
				// Handlers wired by SceneKit.WireButtons run through MethodInfo.Invoke, which
				// wraps their exceptions in TargetInvocationException, so the inner one is logged.
				// ArgumentException is not caught, so command errors still leave Execute.
				Debug.LogException(e is System.Reflection.TargetInvocationException ? e.InnerException : e);
			}
		}

		private static void Press(Vector3 screenPosition, bool pressed)
		{
			// Each mouse state gets one frame, so the game sees a press and a release in separate
			// frames.
			Input.SetMouse(screenPosition, pressed);
			Simulation.Frame();
		}

		private static void Drag(Vector3 from, Vector3 to)
		{
			// A drag takes 12 frames: a press at the start, ten pressed steps ending on the
			// target, and a release. From x 0 to x 100 the steps are 10, 20 and so on up to 100.
			Press(from, true);
			for (int i = 1; i <= 10; i++)
			{
				Press(Vector3.Lerp(from, to, i / 10f), true);
			}

			Press(to, false);
		}

		/// <summary>
		/// The screen point of a named object on the board: a card, a pile or a button. A card is
		/// also named by its pile and place, 0 the bottom and -1 the top (Tableau3:-1); the point is
		/// then on its strip that shows.
		/// </summary>
		private static Vector3 Position(string name)
		{
			string[] place = name.Split(':');
			if (place.Length == 2)
			{
				Deck deck = Object.FindObjectsOfType<Deck>().FirstOrDefault(d => string.Equals(d.name, place[0], StringComparison.OrdinalIgnoreCase));
				int index = int.Parse(place[1]);
				// A negative index counts from the top: -1 on a pile of 5 cards becomes 4. This
				// applies only when the pile exists.
				index = index < 0 && deck != null ? deck.CardsCount + index : index;
				if (deck != null && deck.IsExistCardAtIndex(index))
				{
					Bounds bounds = deck.GetCardAtIndex(index).GetComponent<Collider2D>().bounds;
					// The point is centred across the card and 0.05 below its top edge, on the
					// strip that stays visible when cards overlap.
					return Camera.main.WorldToScreenPoint(new Vector3(bounds.center.x, bounds.max.y - 0.05f));
				}

				// If the pile is missing or has no card at that place, the pile's own name is
				// looked up as a collider instead, for example an empty pile.
				name = place[0];
			}

			// When several enabled colliders share the name, ignoring case, the one with the
			// lowest z is used.
			Collider2D named() => Object.FindObjectsOfType<Collider2D>()
				.Where(c => c.enabled && string.Equals(c.name, name, StringComparison.OrdinalIgnoreCase))
				.OrderBy(c => c.transform.position.z)
				.FirstOrDefault();
			Collider2D target = named();
			if (target == null)
			{
				// A card still on its way takes no touch yet: the user waits for it once.
				Simulation.Run(Settle);
				target = named() ?? throw new ArgumentException("nothing on the board is called " + name);
			}

			// The collider's world-space centre is converted to a screen point with the main
			// camera.
			return Camera.main.WorldToScreenPoint(target.bounds.center);
		}

		/// <summary>A point of the board where nothing lies.</summary>
		private static Vector3 EmptyPoint()
		{
			// Scans from half height downward and left to right in 5% steps, starting at
			// (0.05·width, 0.5·height). Only 2D colliders count as occupied, not UI.
			for (float y = 0.5f; y > 0.05f; y -= 0.05f)
			{
				for (float x = 0.05f; x < 1f; x += 0.05f)
				{
					var point = new Vector3(x * Screen.width, y * Screen.height);
					if (Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(point)) == null)
					{
						return point;
					}
				}
			}

			throw new ArgumentException("no empty place on the board");
		}

		private static void SetToggle(string name, bool isOn)
		{
			// ExtensionsToggle and Toggle are separate types (Control matches them in separate
			// cases), so each is searched in turn.
			var extensions = FindOrNull<ExtensionsToggle>(name);
			if (extensions != null)
			{
				extensions.isOn = isOn;
				return;
			}

			Find<Toggle>(name).isOn = isOn;
		}

		/// <summary>A control of the open windows, the top one first.</summary>
		private static T Find<T>(string name) where T : Component
		{
			return FindOrNull<T>(name) ?? throw new ArgumentException($"no {typeof(T).Name} called {name} on the screen");
		}

		private static T FindOrNull<T>(string name) where T : Component
		{
			// OpenWindows lists windows bottom first with promo popups last, so reversing it
			// searches the popups first, then windows from the top down. Inactive children are
			// skipped.
			return OpenWindows().Reverse()
				.SelectMany(w => w.GetComponentsInChildren<T>())
				.FirstOrDefault(c => string.Equals(c.name, name, StringComparison.OrdinalIgnoreCase) || string.Equals(Caption(c), name, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>The open windows, the bottom one first, and the cross-promotion popup over them.</summary>
		private static IEnumerable<MonoBehaviour> OpenWindows()
		{
			var manager = Object.FindObjectOfType<UIManagerNew>();
			// Stack enumerates from the top, so reversing it lists the bottom window first.
			// Destroyed windows and inactive windows are dropped.
			var stack = manager == null ? null : SceneKit.Get<Stack<UIWindow>>(manager, "_activeWindows");
			IEnumerable<MonoBehaviour> windows = stack == null ? Enumerable.Empty<UIWindow>() : stack.Reverse().Where(w => w && w.gameObject.activeInHierarchy);
			return windows.Concat(Object.FindObjectsOfType<LanvaRa.CrossPromo.PromoView>());
		}

		#endregion

		#region Screen

		public static string Show()
		{
			var text = new StringBuilder();
			text.AppendLine($"screen {Screen.width}x{Screen.height}");
			foreach (MonoBehaviour window in OpenWindows())
			{
				text.AppendLine($"[{window.GetType().Name}]");
				// Labels and images inside a Selectable are left out here because they appear as
				// captions in the controls line.
				foreach (TMP_Text label in window.GetComponentsInChildren<TMP_Text>().Where(l => !string.IsNullOrWhiteSpace(l.text) && IsVisible(l) && l.GetComponentInParent<Selectable>() == null))
				{
					text.AppendLine($"  {label.transform.parent.name}/{label.name}: {label.text.Replace('\n', ' ')}");
				}

				foreach (Image image in window.GetComponentsInChildren<Image>().Where(i => i.sprite != null && IsVisible(i) && i.GetComponentInParent<Selectable>() == null))
				{
					text.AppendLine($"  {image.transform.parent.name}/{image.name}: image {image.sprite.name}");
				}

				string[] buttons = window.GetComponentsInChildren<Selectable>().Where(b => b.interactable && IsVisible(b)).Select(Control).ToArray();
				if (buttons.Length > 0)
				{
					text.AppendLine("  controls: " + string.Join(", ", buttons));
				}
			}

			var engine = Object.FindObjectOfType<CardEngine>();
			if (engine != null)
			{
				text.AppendLine("[Board]");
				// The dealer comes first, and Distinct drops it if _allDecks holds it again.
				// Face-down cards are written with a leading #.
				var decks = new List<Deck> { SceneKit.Get<Deck>(engine, "_dealer") };
				decks.AddRange(SceneKit.Get<List<Deck>>(engine, "_allDecks"));
				foreach (Deck deck in decks.Where(d => d && d.gameObject.activeInHierarchy).Distinct())
				{
					var cards = Enumerable.Range(0, deck.CardsCount).Select(i => deck.GetCardAtIndex(i)).Select(c => c.IsFaceDown ? "#" + c.name : c.name);
					text.AppendLine(FormattableString.Invariant($"  {deck.name} ({deck.transform.position.x:0.0},{deck.transform.position.y:0.0}): {string.Join(" ", cards)}"));
				}

				// A single card, whichever FindObjectOfType returns, is sampled for the face and
				// back sprite names.
				var card = Object.FindObjectOfType<Card>();
				if (card != null)
				{
					text.AppendLine($"  cards: face {card.GetComponentInChildren<RankView>(true)?.GetComponent<SpriteRenderer>().sprite?.name}, back {card.BackView?.GetComponent<SpriteRenderer>().sprite?.name}");
				}

				var background = Object.FindObjectOfType<BackgroundBehaviour>();
				if (background != null)
				{
					IEnumerable<string> shown = background.GetComponentsInChildren<Transform>().Where(t => t != background.transform).Select(t => t.name);
					text.AppendLine($"  background: {background.GetComponent<SpriteRenderer>().sprite?.name} {string.Join(" ", shown)}");
				}

				foreach (TextMeshPro label in Object.FindObjectsOfType<TextMeshPro>().Where(l => !string.IsNullOrWhiteSpace(l.text)))
				{
					text.AppendLine($"  {label.transform.parent.name}/{label.name}: {label.text}");
				}

				// Sprites parented directly to a deck and not named as highlights are reported as
				// the pile's signs.
				foreach (SpriteRenderer sign in Object.FindObjectsOfType<SpriteRenderer>().Where(r => r.enabled && r.sprite != null && r.transform.parent != null && r.transform.parent.GetComponent<Deck>() != null && !r.name.ToLowerInvariant().Contains("highlight")))
				{
					text.AppendLine($"  {sign.transform.parent.name}/{sign.name}: image {sign.sprite.name}");
				}

				// A highlight counts only while enabled and not fully transparent, and is placed
				// by its nearest collider.
				foreach (SpriteRenderer highlight in Object.FindObjectsOfType<SpriteRenderer>().Where(r => r.enabled && r.color.a > 0 && r.name.ToLowerInvariant().Contains("highlight")))
				{
					text.AppendLine($"  {highlight.name} at {Nearest(highlight.transform.position)}");
				}
			}

			Outside(text);
			return text.ToString();
		}

		/// <summary>What the app asked of the device and the services: links, intents, sign-in, push tags, dialogs.</summary>
		private static void Outside(StringBuilder text)
		{
			foreach (PaperPlaneTools.Alert alert in PaperPlaneTools.Alert.Shown)
			{
				text.AppendLine($"[Dialog] {alert.Title}: {alert.Message}");
			}

			var lines = new List<string>();
			lines.AddRange(Application.OpenedUrls.Concat(InAppBrowser.Opened).Select(u => "opened " + u));
			// Only Android Java calls that put extras or start an activity are reported, as
			// intents. The [Outside] header is written only when some line exists.
			lines.AddRange(AndroidJavaObject.Calls.Where(c => c.Contains("putExtra") || c.Contains("startActivity")).Select(c => "intent " + c));
			if (Social.Active is UnityEngine.SocialPlatforms.Local local)
			{
				lines.AddRange(local.Achievements.Select(a => FormattableString.Invariant($"achievement {a.Key} {a.Value:0}%")));
				lines.AddRange(local.Scores.Select(a => $"score {a.Key} {a.Value}"));
			}

			lines.AddRange(OneSignal.Tags.Select(t => $"push tag {t.Key}={t.Value}"));
			if (lines.Count > 0)
			{
				text.AppendLine("[Outside]");
				lines.ForEach(l => text.AppendLine("  " + l));
			}
		}

		/// <summary>Not faded out: every canvas group above it shows.</summary>
		private static bool IsVisible(Component component)
		{
			// All is true on an empty set, so a component with no CanvasGroup above it counts as
			// visible.
			return component.GetComponentsInParent<CanvasGroup>().All(g => g.alpha > 0);
		}

		private static string Control(Selectable control)
		{
			switch (control)
			{
				case Toggle toggle:
					return $"{toggle.name}={(toggle.isOn ? "on" : "off")}";
				case ExtensionsToggle toggle:
					return $"{toggle.name}={(toggle.isOn ? "on" : "off")}";
				case TMP_InputField field:
					return $"{field.name}={field.text}";
				default:
					return Caption(control) == null ? control.name : $"{control.name}[{Caption(control)}]";
			}
		}

		/// <summary>The text a button shows on itself, if any.</summary>
		private static string Caption(Component control)
		{
			string caption = control.GetComponentsInChildren<TMP_Text>().Select(t => t.text).FirstOrDefault(t => !string.IsNullOrWhiteSpace(t));
			// Spaces become underscores because Execute splits on spaces: a button captioned "New
			// Game" is reached with "click New_Game".
			return caption?.Replace(' ', '_');
		}

		private static string Nearest(Vector3 position)
		{
			// Distance is measured in the XY plane only (the cast drops z). "-" is returned when
			// no collider exists.
			Collider2D nearest = Object.FindObjectsOfType<Collider2D>()
				.OrderBy(c => ((Vector2)(c.transform.position - position)).sqrMagnitude)
				.FirstOrDefault();
			return nearest != null ? nearest.name : "-";
		}

		#endregion
	}
}
