/*
 * Plays a looping splash animation on one mesh. The outline morphs from _vertices2D_4 to
 * _vertices2D_2, _vertices2D, _vertices2D_3 and back to _vertices2D_4, while the material colour
 * tweens between red and black, with a real-time pause after each morph. Each frame of a morph
 * rebuilds the mesh from the current outline through Triangulator. NeedStopFlashAnim sets a flag
 * that the coroutine checks after every morph and every pause; it then leaves the loop and invokes
 * the stored callback once.
 */
using DG.Tweening;
using LanvaRa.Common;
using System.Collections;
using UnityEngine;

namespace LanvaRa.Klondike
{
	public class SplashMeshAnim : MonoBehaviour
	{
		[SerializeField] MeshRenderer _renderer = null;
		[SerializeField] MeshFilter _meshFilter = null;

		[SerializeField] float _waitBetweenAnimTime = 0.175f;
		[SerializeField] float _colorAnimTime = 0.4f;
		[SerializeField] float _meshAnimTime = 0.45f;

		[SerializeField] Vector2[] _vertices2D = null;
		[SerializeField] Vector2[] _vertices2D_2 = null;
		[SerializeField] Vector2[] _vertices2D_3 = null;
		[SerializeField] Vector2[] _vertices2D_4 = null;
		/// <summary>
		/// The outline on screen; each morph replaces it with a new array, and SetUpMesh reads it.
		/// </summary>
		Vector2[] _currVertices2D;

		Triangulator _triangulator;

		bool _needStopAnim = false;
		System.Action _onStopped = null;

		void Start()
		{
			_triangulator = new Triangulator();
			StartCoroutine(PlayAnimRoutine());
		}

		/// <summary>
		/// The stop is not immediate. The running morph or pause finishes first, so up to
		/// _meshAnimTime or _waitBetweenAnimTime passes before done runs. Calling again before then
		/// replaces the callback.
		/// </summary>
		public void NeedStopFlashAnim(System.Action done)
		{
			_needStopAnim = true;
			_onStopped = done;
		}

		IEnumerator PlayAnimRoutine()
		{
			//setup black first
			_renderer.material.color = Color.black;
			_currVertices2D = new Vector2[_vertices2D_4.Length];
			for (int i = 0; i < _vertices2D_4.Length; i++)
			{
				_currVertices2D[i] = _vertices2D_4[i];
			}
			SetUpMesh();
			yield return new WaitForSecondsRealtime(_waitBetweenAnimTime);

			//anim start
			while (true)
			{
				//0 - > 1
				_renderer.material.DOColor(Color.red, _colorAnimTime);
				// The colour tween is started without waiting and runs alongside the morph, with
				// 0.4 s and 0.45 s as the default lengths.
				yield return PlayAnim(_vertices2D_4, _vertices2D_2, _meshAnimTime);
				if (_needStopAnim)
					break;
				yield return new WaitForSecondsRealtime(_waitBetweenAnimTime);
				if (_needStopAnim)
					break;
				//1 -> 0
				_renderer.material.DOColor(Color.black, _colorAnimTime);
				yield return PlayAnim(_vertices2D_2, _vertices2D, _meshAnimTime);
				if (_needStopAnim)
					break;
				yield return new WaitForSecondsRealtime(_waitBetweenAnimTime);
				if (_needStopAnim)
					break;
				//2 <- 0
				_renderer.material.DOColor(Color.red, _colorAnimTime);
				yield return PlayAnim(_vertices2D, _vertices2D_3, _meshAnimTime);
				if (_needStopAnim)
					break;
				yield return new WaitForSecondsRealtime(_waitBetweenAnimTime);
				if (_needStopAnim)
					break;
				//0 <- 2
				_renderer.material.DOColor(Color.black, _colorAnimTime);
				yield return PlayAnim(_vertices2D_3, _vertices2D_4, _meshAnimTime);
				if (_needStopAnim)
					break;
				yield return new WaitForSecondsRealtime(_waitBetweenAnimTime);
				if (_needStopAnim)
					break;
			}//while(true)

			_onStopped();
		}

		IEnumerator PlayAnim(Vector2[] from, Vector2[] to, float time)
		{
			float t = 0;
			_currVertices2D = new Vector2[to.Length];
			while (t < 1)
			{
				// At 60 fps and 0.45 s, t grows by about 0.037 a frame, so a morph takes about 27
				// frames. Vector2.Lerp clamps the final overshoot past 1. The morph follows scaled
				// Time.deltaTime, while the pauses use real time.
				t += Time.deltaTime / time;
				for (int i = 0; i < to.Length; i++)
				{
					// Vertices beyond the source array's length snap straight to their targets, so
					// from and to may differ in size.
					if (i < from.Length)
						_currVertices2D[i] = Vector2.Lerp(from[i], to[i], t);
					else
						_currVertices2D[i] = to[i];
				}
				SetUpMesh();
				yield return null;
			}
		}

		void SetUpMesh()
		{
			int[] triangles = _triangulator.Triangulate(_currVertices2D);
			Vector3[] vertices = new Vector3[_currVertices2D.Length];
			for (int i = 0; i < vertices.Length; i++)
			{
				vertices[i] = new Vector3(_currVertices2D[i].x, _currVertices2D[i].y, 0);
			}

			Mesh mesh = new Mesh();
			mesh.vertices = vertices;
			mesh.triangles = triangles;
			mesh.RecalculateNormals();
			mesh.RecalculateBounds();

			// Each call builds a fresh Mesh, so the one the filter held is destroyed before it is
			// replaced; otherwise one mesh per frame would pile up.
			Destroy(_meshFilter.mesh);
			_meshFilter.mesh = mesh;
		}
	}
}
