/*
 * Shows one cross-promotion popup picked from a locally cached JSON list, and refreshes that cache
 * from Firebase Realtime Database and Firebase Storage. Init parses the cached file into
 * PromoModel objects, picks one, and raises OnInitCompleted; the popup then appears on the next
 * matching scene load. Fetch runs separately: after a delay it compares a remote version string
 * with the one in PlayerPrefs and, on a change, rewrites the JSON file, the impression cap and the
 * icon files, which a later Init reads. Firebase continuations run off the main thread, so results
 * meant for Unity code go through UnityMainThreadDispatcher.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using static LanvaRa.Common.ServiceManager;
using Firebase.Database;
using Firebase.Storage;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

namespace LanvaRa.CrossPromo
{
	public class PromoController : MonoBehaviour
	{
		/// <summary>
		/// Scene whose load triggers the popup; when left empty, any loaded scene does.
		/// </summary>
		[SerializeField]
		private string _sceneToLoad;

		[SerializeField]
		private PromoView _promoView;

		/// <summary>
		/// Set by ProcessPromoModels; Show, LogEventRoutine and HandleOkClicked all read it, so
		/// they rely on a successful pick having happened first.
		/// </summary>
		private PromoModel _promoModelToShow;

		/// <summary>
		/// Set only when a model was picked and cleared by Show, so one Init gives at most one
		/// automatic showing.
		/// </summary>
		private bool _readyToShow;

		/// <summary>
		/// While true, WaitAndShowBanner holds off restoring the banner; AppstoreClosed clears it.
		/// </summary>
		private bool _openAppstore;

		public bool IsOnScreen { get; private set; }

		public bool NotShowCrossPromo { get; set; }

		public bool ReadyToShow => _readyToShow;

		public event Action OnInitCompleted;

		public void AppstoreClosed()
		{
			_openAppstore = false;
		}

		public void Init()
		{
			IsOnScreen = false;
			// Subscribed before parsing, so a model that becomes ready is shown on the next
			// matching scene load.
			SceneManager.sceneLoaded += HandleSceneLoaded;
			// Only the cached file is read here; remote data saved by Fetch takes effect on a
			// later Init.
			var filecontents = LoadJsonFile();
			if (string.IsNullOrEmpty(filecontents))
			{
				Debug.Log("Local JSON is NULL or EMPTY.");
				_readyToShow = false;
				OnInitCompleted?.Invoke();
			}
			else
			{
				Debug.Log("Local JSON exists, processing.");
				ProcessJsonData(filecontents);
			}
		}

		private void OnDestroy()
		{
			SceneManager.sceneLoaded -= HandleSceneLoaded;
		}

		private void HandleSceneLoaded(Scene scene, LoadSceneMode mode)
		{
			if (_readyToShow && !NotShowCrossPromo)
				if (string.IsNullOrEmpty(_sceneToLoad) || _sceneToLoad == scene.name)
					Show();
		}

		public void Show()
		{
			IsOnScreen = true;

			_readyToShow = false;

			LogEvent("CrossPromoImpression");

			// Per-model impression count kept in PlayerPrefs under the model Id;
			// ProcessPromoModels compares it with the cap, and ProcessIcons deletes it when remote
			// data is refreshed.
			var num = PlayerPrefs.GetInt(_promoModelToShow.Id, 0);
			PlayerPrefs.SetInt(_promoModelToShow.Id, ++num);
			_promoView.Show(_promoModelToShow);
		}

		private void Hide()
		{
			_promoView.Hide(() => StartCoroutine(WaitAndShowBanner()));
		}

		/// <summary>
		/// Waits frame by frame while the store flag is set; if it waited at all, the banner is
		/// recreated before being made visible again.
		/// </summary>
		private IEnumerator WaitAndShowBanner()
		{
			var needCreateBanner = false;

			while (_openAppstore)
			{
				needCreateBanner = true;
				yield return null;
			}

			IsOnScreen = false;

			if (needCreateBanner) BannerAdsController.CreateBanner();

			BannerAdsController.BannerVisible = true;
		}

		public void Fetch(float delay)
		{
			StartCoroutine(FetchRoutine(delay));
		}

		private IEnumerator FetchRoutine(float delay)
		{
			yield return new WaitForSeconds(delay);

			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				Debug.LogWarning("Network is NOT reachable.");
				yield break;
			}

			CheckVersion(remoteVersion =>
			{
				var version = PlayerPrefs.GetString("Version");

				// PlayerPrefs gives an empty string when no version is stored, so a first run or a
				// null remote version differs and triggers a download; an unchanged version still
				// refetches when the cached file is gone.
				if (version != remoteVersion || !JsonFileExists())
				{
					Debug.Log("Version changed or json is missing, refreshing remote games.");

					GetRemoteGames(rawJson =>
					{
						if (string.IsNullOrEmpty(rawJson))
						{
							Debug.LogWarning("Remote JSON is NULL or EMPTY.");
							return;
						}

						Debug.Log("Remote JSON received, saving.");
						SaveJsonFile(rawJson, remoteVersion);

						Debug.Log("Processing icons.");
						// The cap and icons are requested only together with new game data, not on
						// every Fetch.
						GetCapValue();
						ProcessIcons(rawJson);
					});
				}
			});
		}

		private void CheckVersion(Action<string> done)
		{
			FirebaseDatabase
				.GetInstance("https://YOUR_PROJECT_ID.firebaseio.com")
				.GetReference(
					string.Format(
						"{0}/{1}",
						"CrossPromo",
						"Version")
					)
				.GetValueAsync()
				.ContinueWith(task =>
				{
					string remoteVersion = null;
					if (task.IsFaulted || task.IsCanceled)
					{
						Debug.LogWarning("Failed to get remote version.");
					} else if (task.IsCompleted)
					{
						var snapshot = task.Result;
						// A missing node gives a null Value and so a null version, which forces a
						// refetch as a failed read does.
						remoteVersion = snapshot.Value?.ToString();
						if (string.IsNullOrEmpty(remoteVersion))
						{
							Debug.LogWarning("Remote version is NULL or EMPTY.");
						}
					}
					// The callback is handed to the main thread, where Unity APIs such as
					// PlayerPrefs and coroutines can be used.
					UnityMainThreadDispatcher.Instance.Enqueue(() => done?.Invoke(remoteVersion));
				});
		}

		private void GetRemoteGames(Action<string> done)
		{
			FirebaseDatabase
				.GetInstance("https://YOUR_PROJECT_ID.firebaseio.com")
				.GetReference(
					string.Format(
						"{0}/{1}",
						"CrossPromo",
						"Games")
				)
				.GetValueAsync()
				.ContinueWith(task =>
				{
					string result = null;
					if (task.IsFaulted || task.IsCanceled)
					{
						Debug.LogWarning("Failed to get remote games.");
					}
					else if (task.IsCompleted)
					{
						Debug.Log("Remote games received.");
						var snapshot = task.Result;
						result = snapshot.GetRawJsonValue();
					}
					UnityMainThreadDispatcher.Instance.Enqueue(() => done?.Invoke(result));
				});
		}

		private void ProcessJsonData(string rawJson)
		{
			var dict = Json.Deserialize(rawJson) as Dictionary<string, object>;
			if (dict == null)
			{
				Debug.LogWarning("Failed to parse JSON string.");
				_readyToShow = false;
				OnInitCompleted?.Invoke();
				return;
			}

			var promoModels = new List<PromoModel>();
			try
			{
				var i = 0;
				foreach (var item in dict)
				{
					++i;
					// i is incremented before the check, so entries one and two are parsed and the
					// third stops the loop: at most two models are built.
					if (i >= 3) break;

					var values = (Dictionary<string, object>)item.Value;
					var id = (string) values["Id"];
					// A missing key or a value of another type throws here and lands in the catch
					// below, which reports not ready; the catch also covers exceptions from
					// ProcessPromoModels.
					var priority = (long) values["Priority"];
					var titles =
						((Dictionary<string, object>) values["Titles"])
						.ToDictionary(k => k.Key, k => k.Value == null ? string.Empty : k.Value.ToString())
					;
					var descriptions =
						((Dictionary<string, object>) values["Descriptions"])
						.ToDictionary(k => k.Key, k => k.Value == null ? string.Empty : k.Value.ToString())
					;
					var storeUrls =
						((Dictionary<string, object>) values["StoreUrls"])
						.ToDictionary(k => k.Key, k => k.Value == null ? string.Empty : k.Value.ToString())
					;
					var imageUrl = (string)values["ImageUrl"];
					var okTexts =
						((Dictionary<string, object>) values["OkTexts"])
						.ToDictionary(k => k.Key, k => k.Value == null ? string.Empty : k.Value.ToString())
					;
					var cancelTexts =
						((Dictionary<string, object>)values["CancelTexts"])
						.ToDictionary(k => k.Key, k => k.Value == null ? string.Empty : k.Value.ToString())
					;
					promoModels.Add(new PromoModel(id, priority, titles, descriptions, storeUrls, imageUrl, okTexts, cancelTexts));
				}
				ProcessPromoModels(promoModels);
			}
			catch (Exception e)
			{
				Debug.Log($"Exception while parsing json: {e}");
				_readyToShow = false;
				OnInitCompleted?.Invoke();
			}
		}

		private void ProcessIcons(string rawJson)
		{
			var dict = Json.Deserialize(rawJson) as Dictionary<string, object>;
			if (dict == null)
			{
				Debug.LogWarning("Failed to parse JSON string when processing icon.");
				return;
			}

			var storage = FirebaseStorage.GetInstance("gs://YOUR_PROJECT_ID.appspot.com");
			if (!Directory.Exists(Constants.FolderPath))
				Directory.CreateDirectory(Constants.FolderPath);

			try
			{
				foreach (var item in dict)
				{
					var values = (Dictionary<string, object>)item.Value;
					var imageUrl = (string)values["ImageUrl"];
					var id = (string)values["Id"];

					// Refreshing the data resets this game's impression count, so capped games
					// become eligible again.
					PlayerPrefs.DeleteKey(id);

					var path = $"{Constants.FolderPath}/{id}.png";
					if (File.Exists(path))
					{
						// The icon is downloaded again only when the remote object is newer than
						// the local file's creation time, both compared in UTC.
						var localTime = File.GetCreationTime(path).ToUniversalTime();

						var reference = storage.GetReferenceFromUrl(imageUrl);
						reference.GetMetadataAsync().ContinueWith(task =>
						{
							if (!task.IsFaulted && !task.IsCanceled)
							{
								var metadata = task.Result;
								var remoteTime = metadata.CreationTimeMillis.ToUniversalTime();
								if (DateTime.Compare(localTime, remoteTime) < 0)
								{
									Debug.Log($"Icon changed: {id}");

									// Called from the metadata continuation, so this download
									// starts off the main thread.
									GetRemoteImage(storage, imageUrl, path);
								}
							}
						});
					}
					else
						GetRemoteImage(storage, imageUrl, path);
				}
			}
			catch (Exception e)
			{
				Debug.Log($"Exception while parsing JSON: {e}");
			}
		}

		private void GetCapValue()
		{
			FirebaseDatabase
				.GetInstance("https://YOUR_PROJECT_ID.firebaseio.com")
				.GetReference(
					string.Format(
						"{0}/{1}",
						"CrossPromo",
						"Cap")
				)
				.GetValueAsync()
				.ContinueWith(task =>
				{
					if (task.IsFaulted || task.IsCanceled)
					{
						Debug.LogWarning("Failed to get cap.");
					}
					else if (task.IsCompleted)
					{
						var snapshot = task.Result;
						// Convert.ToInt32 turns a missing (null) value into 0, which stores a cap
						// of 0; a non-numeric value throws inside the continuation and nothing is
						// stored.
						var cap = Convert.ToInt32(snapshot.Value);
						UnityMainThreadDispatcher.Instance.Enqueue(() => PlayerPrefs.SetInt("Cap", cap));
						Debug.Log($"Setting cap to: {cap}");
					}
				});
		}

		private void GetRemoteImage(FirebaseStorage storage, string imageUrl, string path)
		{
			var reference = storage.GetReferenceFromUrl(imageUrl);
			// The argument limits how many bytes are accepted; the file is written directly from
			// the continuation's thread.
			reference.GetBytesAsync(4194304L).ContinueWith((task =>
			{
				if (task.IsFaulted || task.IsCanceled)
				{
					Debug.Log($"Error while loading image: {task.Exception}");
				}
				else
				{
					Debug.Log($"Icon received: {imageUrl}");
					File.WriteAllBytes(path, task.Result);
				}
			}));
		}

		private void ProcessPromoModels(List<PromoModel> promoModels)
		{
			// A model stays eligible while its impression count is at most the cap: with the
			// default cap 3, counts 0 through 3 pass, so each game can be shown four times before
			// it drops out.
			var cap = PlayerPrefs.GetInt("Cap", 3);
			var items =
				promoModels
					.Where(obj => PlayerPrefs.GetInt(obj.Id, 0) <= cap)
					.ToList()
			;
			// Max throws on an empty list, so when every model is capped the exception reaches
			// ProcessJsonData's catch, which reports not ready.
			var topPriority = items.Max(obj => obj.Priority);

			// Only models sharing the highest priority qualify, and a top priority of 0 or less
			// shows nothing. Example: priorities 5, 5, 2 keep the two fives, and Random.Range with
			// its exclusive upper bound picks index 0 or 1.
			var topPriorityItems =
				items
					.Where(obj => obj.Priority == topPriority && obj.Priority > 0)
					.ToList()
			;

			if (topPriorityItems.Count > 0)
			{
				_promoModelToShow = topPriorityItems[Random.Range(0, topPriorityItems.Count)];
				_promoModelToShow.Icon =
					LoadSprite($"{Constants.FolderPath}/{_promoModelToShow.Id}.png");
				_readyToShow = true;
				OnInitCompleted?.Invoke();
			}
			else
			{
				Debug.LogWarning("No promo models to show.");
				_readyToShow = false;
				OnInitCompleted?.Invoke();
			}
		}

		private void SaveJsonFile(string rawJson, string remoteVersion)
		{
			try
			{
				if (!Directory.Exists(Constants.FolderPath))
					Directory.CreateDirectory(Constants.FolderPath);

				File.WriteAllText(Constants.DataPath, rawJson);

				// The version is stored only after the file write succeeds, so a failed write
				// keeps the old version and the next Fetch retries.
				PlayerPrefs.SetString("Version", remoteVersion);
			}
			catch (Exception ex)
			{
				Debug.LogWarning($"Error saving file: {ex}");
			}
		}

		private string LoadJsonFile()
		{
			return File.Exists(Constants.DataPath) ? File.ReadAllText(Constants.DataPath) : null;
		}

		private bool JsonFileExists()
		{
			return File.Exists(Constants.DataPath);
		} 

		private Sprite LoadSprite(string path)
		{
			if (string.IsNullOrEmpty(path))
				return null;

			if (File.Exists(path))
			{
				var fileData = File.ReadAllBytes(path);
				// LoadImage replaces the 1x1 size with the decoded image's size, so the sprite
				// rect uses the real dimensions.
				var tex2D = new Texture2D(1, 1);
				tex2D.LoadImage(fileData);
				return Sprite.Create(tex2D, new Rect(0.0f, 0.0f, tex2D.width, tex2D.height), new Vector2(0.5f, 0.5f));
			}

			return null;
		}

		private void LogEvent(string eventName)
		{
			StartCoroutine(LogEventRoutine(eventName));
		}

		private IEnumerator LogEventRoutine(string eventName)
		{
			// The event is sent ten real-time seconds later, ignoring time scale, and reads
			// _promoModelToShow at that moment.
			yield return new WaitForSecondsRealtime(10);

			AnalyticsManager.LogEvent(eventName, "GameId", _promoModelToShow.Id);
		} 

		public void HandleCancelClicked()
		{
			Hide();
		}

		public void HandleOkClicked()
		{
			LogEvent("CrossPromoClick");
			Hide();
			Application.OpenURL(_promoModelToShow.StoreUrl);
		}
	}
}
