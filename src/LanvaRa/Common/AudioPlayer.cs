/*
 * Singleton that plays named sound effects through one AudioSource, raising the pitch on
 * consecutive foundation moves.
 */
using System.Collections.Generic;

using UnityEngine;


namespace LanvaRa.Common
{
	[RequireComponent(typeof(AudioSource))]
	public class AudioPlayer : SingletonMonoBehaviour<AudioPlayer>
	{
		#pragma warning disable 0649
		[SerializeField] 
		private List<AudioClip> _clips;
		
		[SerializeField] 
		private AudioSource _source;
		
		private Dictionary<string, AudioClip> _clipsDictionary = new Dictionary<string, AudioClip>();
#pragma warning restore 0649

		private float _moveFoundationPitch = 1.0f;
		
		[SerializeField] 
		private float _maxPitch = 1.25f;
		
		[SerializeField] 
		private float _pitchStep = 0.05f;
		
		protected override void Start()
		{	
			transform.position = Camera.main.transform.position;
			
			// Clips are keyed by asset name, and two clips with the same name make Add throw.
			for (int i = 0; i < _clips.Count; i++)
			{
				_clipsDictionary.Add(_clips[i].name, _clips[i]);
			}

			SetVolume(GameSettings.IsSoundOn ? 1f : 0f);
		}
		
		/// <summary>
		/// Unknown names do nothing. Each MoveFoundation play without ignorePitch raises the shared
		/// pitch by the step up to the cap, so with the defaults it goes 1.05, 1.10 and on to 1.25,
		/// where it stays. Any other sound, or MoveFoundation with ignorePitch, resets it to 1.
		/// </summary>
		public static void PlaySound(string name, bool ignorePitch = false)
		{
			AudioClip clip;

			if (Instance._clipsDictionary.TryGetValue(name, out clip))
			{
				if (name == "MoveFoundation" && !ignorePitch)
				{
					Instance._moveFoundationPitch += Instance._pitchStep;
				
					if (Instance._moveFoundationPitch > Instance._maxPitch)
					{
						Instance._moveFoundationPitch = Instance._maxPitch;
					}
				}
				else
				{
					Instance._moveFoundationPitch = 1.0f;
				}
				
				Instance._source.pitch = Instance._moveFoundationPitch;
				Instance._source.PlayOneShot(clip);
			}
		}

		public void SetVolume(float volume)
		{
			_source.volume = volume;
		}
	}
}
