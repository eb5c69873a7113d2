/*
 * Boots the game. When services are already initialized, it starts them and the UI directly.
 * Otherwise it briefly allows autorotation and waits for Firebase's dependency check before doing
 * the same, and it quits the app if Firebase is unavailable.
 */
using System.Collections;
using UnityEngine;
using LanvaRa.UI;

namespace LanvaRa.Common
{
	public class EntryPoint : MonoBehaviour
	{
		#pragma warning disable 0649
		[SerializeField]
		private UIManagerNew _uiManagerNew;
		#pragma warning restore 0649
		
		private void Awake()
		{
			if (SingletonMonoBehaviour<ServiceManager>.Instance.IsInited)
			{
				Init();
			}
			else
			{
				StartCoroutine(SetRotationRoutine());
				CheckAndFixDependencies();
			}
		}
		
		private void CheckAndFixDependencies()
		{
			// The continuation may run off Unity's main thread, so the follow-up coroutines are
			// queued on the main-thread dispatcher.
			Firebase.FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(check =>
			{
				var dependencyStatus = check.Result;
				
				if (dependencyStatus == Firebase.DependencyStatus.Available) 
				{
					SingletonMonoBehaviour<UnityMainThreadDispatcher>.Instance.Enqueue(InitRoutine());
				} 
				else 
				{
					SingletonMonoBehaviour<UnityMainThreadDispatcher>.Instance.Enqueue(DelayedQuit());
				}
			});
		}

		private void Init()
		{
			StartCoroutine(InitRoutine());
		}
		
		/// <summary>
		/// Services initialize first and the UI one frame later.
		/// </summary>
		private IEnumerator InitRoutine()
		{
			SingletonMonoBehaviour<ServiceManager>.Instance.Init();
			
			yield return null;
			
			_uiManagerNew.Init();			
			
			yield break;
		}
		
		private IEnumerator DelayedQuit()
		{
			yield return new WaitForEndOfFrame();
			Application.Quit();
		}

		private IEnumerator SetRotationRoutine()
		{
			GameSettings.SetAutorotationParams(OrientationType.Auto);
			yield return new WaitForEndOfFrame();
			GameSettings.SetAutorotationParams(GameSettings.OrientationType);
		}
	}
}
