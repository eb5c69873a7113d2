/*
 * Destroys this particle system's GameObject on the first Update in which IsAlive reports that it
 * has finished.
 */
using UnityEngine;

namespace LanvaRa {
	[RequireComponent(typeof(ParticleSystem))]
	public class AutoDestroyParticles : MonoBehaviour {

		ParticleSystem _particleSystem;

		void Start () {
			_particleSystem = GetComponent<ParticleSystem>();
		}
		void Update () {
			if (!_particleSystem.IsAlive())
			{
				Destroy(_particleSystem.gameObject);
			}
		}
	}
}
