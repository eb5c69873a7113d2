using System.Collections;
using UnityEngine;

namespace LanvaRa.Common
{
	/// <summary>
	/// Flashes the suit of a completed foundation: after a delay the child object of that suit is
	/// shown for a while and then hidden again. The objects are ordered like CardSuit.
	/// </summary>
	public class SuitEffect : MonoBehaviour
	{
		[SerializeField] private GameObject[] _suitObjects;
		[SerializeField] private float _duration = 1f;

		private void Awake()
		{
			HideAll();
		}

		/// <summary>
		/// A new call replaces an effect still running.
		/// </summary>
		public void Play(CardSuit suit, float delay)
		{
			StopAllCoroutines();
			HideAll();
			StartCoroutine(PlayRoutine(suit, delay));
		}

		private IEnumerator PlayRoutine(CardSuit suit, float delay)
		{
			if (delay > 0f)
			{
				yield return new WaitForSeconds(delay);
			}

			GameObject suitObject = GetSuitObject(suit);
			if (suitObject == null)
			{
				yield break;
			}

			suitObject.SetActive(true);

			yield return new WaitForSeconds(_duration);

			suitObject.SetActive(false);
		}

		private GameObject GetSuitObject(CardSuit suit)
		{
			int index = (int)suit;
			return (_suitObjects != null && index < _suitObjects.Length) ? _suitObjects[index] : null;
		}

		private void HideAll()
		{
			if (_suitObjects == null)
			{
				return;
			}

			for (int i = 0; i < _suitObjects.Length; i++)
			{
				if (_suitObjects[i] != null)
				{
					_suitObjects[i].SetActive(false);
				}
			}
		}
	}
}
