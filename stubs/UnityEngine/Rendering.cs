// Stand-in for UnityEngine: camera, renderers, sprites and textures (blank placeholders), audio, particles and animation curves.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		private float? _aspect;

		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 5f;
		public float aspect
		{
			get => _aspect ?? (float)Screen.width / Screen.height;
			set => _aspect = value;
		}

		// The enabled camera tagged MainCamera, else the first enabled one.
		public static Camera main
		{
			get
			{
				Camera[] cameras = Player.FindActive(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).ToArray();
				// Falling back to an untagged camera differs from Unity, whose Camera.main gives
				// null when no enabled camera is tagged MainCamera.
				return cameras.FirstOrDefault(c => c.tag == "MainCamera") ?? cameras.FirstOrDefault();
			}
		}

		/// <summary>
		/// This stub always uses orthographic math and ignores the orthographic flag, unlike Unity,
		/// which projects through the perspective frustum when orthographic is false; the Screen
		/// conversions below share this.
		/// </summary>
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			var local = new Vector3((position.x - 0.5f) * 2f * orthographicSize * aspect, (position.y - 0.5f) * 2f * orthographicSize, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3(local.x / (2f * orthographicSize * aspect) + 0.5f, local.y / (2f * orthographicSize) + 0.5f, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 viewport = WorldToViewportPoint(position);
			return new Vector3(viewport.x * Screen.width, viewport.y * Screen.height, viewport.z);
		}
	}

	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1,
		Trilinear = 2
	}

	public enum TextureWrapMode
	{
		Repeat = 0,
		Clamp = 1,
		Mirror = 2,
		MirrorOnce = 3
	}

	public enum TextureFormat
	{
		RGBA32 = 4
	}

	public sealed class Texture2D : Object
	{
		private byte[] _data = Array.Empty<byte>();

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public int width { get; set; }
		public int height { get; set; }
		public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
		public int anisoLevel { get; set; } = 1;
		public float mipMapBias { get; set; }

		public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
			return true;
		}

		public void LoadRawTextureData(byte[] data) => _data = data ?? Array.Empty<byte>();
		public byte[] GetRawTextureData() => _data;

		/// <summary>
		/// Does nothing in this stub, unlike Unity, where Apply uploads the texture's pixel changes
		/// to the GPU.
		/// </summary>
		public void Apply()
		{
		}
	}

	public static class ImageConversion
	{
		// Reads only the image size (PNG or JPEG header); the pixels stay blank.
		public static bool LoadImage(this Texture2D tex, byte[] data)
		{
			if (data == null || data.Length < 24)
			{
				return false;
			}
			if (data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
			{
				tex.width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
				tex.height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
				return true;
			}
			if (data[0] == 0xFF && data[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < data.Length && data[i] == 0xFF)
				{
					byte marker = data[i + 1];
					int length = (data[i + 2] << 8) | data[i + 3];
					if (marker >= 0xC0 && marker <= 0xC3)
					{
						tex.height = (data[i + 5] << 8) | data[i + 6];
						tex.width = (data[i + 7] << 8) | data[i + 8];
						return true;
					}
					i += 2 + length;
				}
			}
			return false;
		}
	}

	public sealed class Sprite : Object
	{
		private Sprite()
		{
		}

		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;
		public Bounds bounds => new Bounds(new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit, 0f), new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f));

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			return new Sprite { texture = texture, rect = rect, pivot = Vector2.Scale(pivot, rect.size), pixelsPerUnit = pixelsPerUnit };
		}

		// A blank 100x100 placeholder with the given name.
		internal static Sprite Placeholder(string name)
		{
			Sprite s = Create(new Texture2D(100, 100) { name = name }, new Rect(0f, 0f, 100f, 100f), new Vector2(0.5f, 0.5f));
			s.name = name;
			return s;
		}
	}

	public class Material : Object
	{
		public Material(Material source)
		{
			name = source?.name;
			color = source?.color ?? Color.white;
		}

		public Color color { get; set; } = Color.white;
	}

	public class Renderer : Component
	{
		private bool _enabled = true;
		private Material _material;

		public bool enabled
		{
			get => _enabled;
			set => _enabled = value;
		}

		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingLayerID { get; set; }
		public Material sharedMaterial { get; set; }

		// The first access makes this renderer's own copy of the shared material (a default one when none is set).
		public Material material
		{
			get => _material ??= new Material(sharedMaterial);
			set
			{
				_material = value;
				sharedMaterial = value;
			}
		}

		/// <summary>
		/// This stub gives a zero-size box at the transform position, unlike Unity, which returns
		/// the world-space bounds of the rendered geometry; MeshRenderer keeps this zero-size box.
		/// </summary>
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
		public Material[] materials { get; set; } = Array.Empty<Material>();
		public Material[] sharedMaterials { get; set; } = Array.Empty<Material>();
		public bool receiveShadows { get; set; } = true;
		public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
		public int lightmapIndex { get; set; } = -1;
		public int realtimeLightmapIndex { get; set; } = -1;
		public Vector4 lightmapScaleOffset { get; set; } = new Vector4(1f, 1f, 0f, 0f);
		public Vector4 realtimeLightmapScaleOffset { get; set; } = new Vector4(1f, 1f, 0f, 0f);
		public MotionVectorGenerationMode motionVectorGenerationMode { get; set; }
		public Rendering.LightProbeUsage lightProbeUsage { get; set; } = Rendering.LightProbeUsage.BlendProbes;
		public GameObject lightProbeProxyVolumeOverride { get; set; }
		public Transform probeAnchor { get; set; }
		public Rendering.ReflectionProbeUsage reflectionProbeUsage { get; set; } = Rendering.ReflectionProbeUsage.BlendProbes;
	}

	public enum MotionVectorGenerationMode
	{
		Camera = 0,
		Object = 1,
		ForceNoMotion = 2
	}

	public enum LineTextureMode
	{
		Stretch = 0,
		Tile = 1,
		DistributePerSegment = 2,
		RepeatPerSegment = 3
	}

	public enum LineAlignment
	{
		View = 0,
		TransformZ = 1
	}

	public sealed class LineRenderer : Renderer
	{
		private Vector3[] _positions = new Vector3[2];

		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public float widthMultiplier { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;
		public Gradient colorGradient { get; set; } = new Gradient();
		public bool useWorldSpace { get; set; } = true;
		public bool loop { get; set; }
		public int numCornerVertices { get; set; }
		public int numCapVertices { get; set; }
		public LineTextureMode textureMode { get; set; }
		public LineAlignment alignment { get; set; }

		public int positionCount
		{
			get => _positions.Length;
			set => Array.Resize(ref _positions, Math.Max(0, value));
		}

		public int GetPositions(Vector3[] positions)
		{
			int n = Math.Min(positions.Length, _positions.Length);
			Array.Copy(_positions, positions, n);
			return n;
		}

		public void SetPositions(Vector3[] positions)
		{
			int n = Math.Min(positions.Length, _positions.Length);
			Array.Copy(positions, _positions, n);
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		private Vector2? _size;

		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;

		public Vector2 size
		{
			get => _size ?? (sprite != null ? (Vector2)sprite.bounds.size : Vector2.zero);
			set => _size = value;
		}

		public override Bounds bounds
		{
			get
			{
				Vector2 s = size;
				Vector3 c = sprite != null && _size == null ? sprite.bounds.center : Vector3.zero;
				Vector3 scale = transform.lossyScale;
				return new Bounds(transform.TransformPoint(c), new Vector3(Math.Abs(s.x * scale.x), Math.Abs(s.y * scale.y), 0f));
			}
		}
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = Array.Empty<Vector3>();
		public int[] triangles { get; set; } = Array.Empty<int>();
		public Bounds bounds { get; private set; }

		/// <summary>
		/// Leaves the mesh unchanged in this stub, unlike Unity, which computes vertex normals from
		/// the triangles.
		/// </summary>
		public void RecalculateNormals()
		{
		}

		public void RecalculateBounds()
		{
			if (vertices.Length == 0)
			{
				bounds = default;
				return;
			}
			var b = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices)
			{
				b.Encapsulate(v);
			}
			bounds = b;
		}
	}

	public sealed class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
	}

	public sealed class MeshRenderer : Renderer
	{
	}

	public sealed class AudioClip : Object
	{
		private float[] _data = Array.Empty<float>();

		public int samples { get; private set; }
		public int channels { get; private set; } = 1;
		public int frequency { get; private set; } = 44100;
		public float length => frequency > 0 ? (float)samples / frequency : 0f;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, _data = new float[lengthSamples * channels] };
		}

		public bool GetData(float[] data, int offsetSamples)
		{
			Array.Copy(_data, Math.Min(offsetSamples * channels, _data.Length), data, 0, Math.Min(data.Length, Math.Max(0, _data.Length - offsetSamples * channels)));
			return true;
		}

		public bool SetData(float[] data, int offsetSamples)
		{
			int start = offsetSamples * channels;
			Array.Copy(data, 0, _data, Math.Min(start, _data.Length), Math.Min(data.Length, Math.Max(0, _data.Length - start)));
			return true;
		}
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool mute { get; set; }

		/// <summary>
		/// Play and PlayOneShot have empty bodies in this stub, so no sound plays, unlike Unity,
		/// which starts playback of the clip.
		/// </summary>
		public void Play()
		{
		}

		public void PlayOneShot(AudioClip clip)
		{
		}

	}

	public sealed class ParticleSystem : Component
	{
		// Particles are not simulated: a system has always finished.
		public bool IsAlive() => false;
	}

	public sealed class Animation : Behaviour
	{
		// Clips are not simulated: playing finishes at once.
		public bool Play() => true;
	}

	[Serializable]
	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
			inTangent = 0f;
			outTangent = 0f;
		}

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys = Array.Empty<Keyframe>();

		public AnimationCurve(params Keyframe[] keys) => this.keys = keys ?? Array.Empty<Keyframe>();

		// Cubic Hermite between keys, clamped outside them.
		public float Evaluate(float time)
		{
			if (keys.Length == 0)
			{
				return 0f;
			}
			Keyframe[] k = keys.OrderBy(x => x.time).ToArray();
			if (time <= k[0].time)
			{
				return k[0].value;
			}
			if (time >= k[k.Length - 1].time)
			{
				return k[k.Length - 1].value;
			}
			int i = 0;
			while (time > k[i + 1].time)
			{
				i++;
			}
			Keyframe a = k[i], b = k[i + 1];
			float dt = b.time - a.time;
			float t = (time - a.time) / dt;
			float t2 = t * t, t3 = t2 * t;
			return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * dt * a.outTangent + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * dt * b.inTangent;
		}
	}

	[Serializable]
	public class Gradient
	{
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class Collider2D : Behaviour
	{
		public Vector2 offset { get; set; }

		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

		internal virtual Vector2[] WorldCorners() => Array.Empty<Vector2>();

		/// <summary>
		/// Only BoxCollider2D overrides these in this stub, so other 2D colliders never match a
		/// point or box query, unlike Unity, which tests each collider's actual shape.
		/// </summary>
		public virtual bool OverlapPoint(Vector2 point) => false;
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;

		internal override Vector2[] WorldCorners()
		{
			Vector2 h = size * 0.5f;
			return new[]
			{
				(Vector2)transform.TransformPoint(offset + new Vector2(-h.x, -h.y)),
				(Vector2)transform.TransformPoint(offset + new Vector2(-h.x, h.y)),
				(Vector2)transform.TransformPoint(offset + new Vector2(h.x, h.y)),
				(Vector2)transform.TransformPoint(offset + new Vector2(h.x, -h.y))
			};
		}

		public override Bounds bounds
		{
			get
			{
				Vector2[] c = WorldCorners();
				var b = new Bounds(new Vector3(c[0].x, c[0].y, transform.position.z), Vector3.zero);
				foreach (Vector2 p in c)
				{
					b.Encapsulate(new Vector3(p.x, p.y, transform.position.z));
				}
				return b;
			}
		}

		public override bool OverlapPoint(Vector2 point)
		{
			Vector3 local = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z)) - (Vector3)offset;
			Vector2 h = size * 0.5f;
			return Math.Abs(local.x) <= Math.Abs(h.x) + 1e-6f && Math.Abs(local.y) <= Math.Abs(h.y) + 1e-6f;
		}
	}

	// Queries over the active, enabled 2D colliders; hits are ordered nearest the camera (smallest z) first.
	public static class Physics2D
	{
		private static IEnumerable<Collider2D> Colliders() => Player.FindActive(typeof(Collider2D)).Cast<Collider2D>().Where(c => c.enabled).OrderBy(c => c.transform.position.z);

		public static Collider2D OverlapPoint(Vector2 point) => Colliders().FirstOrDefault(c => c.OverlapPoint(point));

		public static Collider2D[] OverlapPointAll(Vector2 point) => Colliders().Where(c => c.OverlapPoint(point)).ToArray();

		public static int OverlapBoxNonAlloc(Vector2 point, Vector2 size, float angle, Collider2D[] results)
		{
			Quaternion q = Quaternion.Euler(0f, 0f, angle);
			Vector2 h = size * 0.5f;
			Vector2[] box = new[] { new Vector2(-h.x, -h.y), new Vector2(-h.x, h.y), new Vector2(h.x, h.y), new Vector2(h.x, -h.y) }
				.Select(c => point + (Vector2)(q * (Vector3)c)).ToArray();
			int count = 0;
			foreach (Collider2D c in Colliders())
			{
				if (count >= results.Length)
				{
					break;
				}
				if (Overlaps(box, c.WorldCorners()))
				{
					results[count++] = c;
				}
			}
			return count;
		}

		// Separating axis test for two convex quads; touching edges do not overlap.
		private static bool Overlaps(Vector2[] a, Vector2[] b)
		{
			if (a.Length == 0 || b.Length == 0)
			{
				return false;
			}
			foreach (Vector2[] poly in new[] { a, b })
			{
				for (int i = 0; i < poly.Length; i++)
				{
					Vector2 edge = poly[(i + 1) % poly.Length] - poly[i];
					var axis = new Vector2(-edge.y, edge.x);
					if (axis.sqrMagnitude < 1e-12f)
					{
						continue;
					}
					float aMin = a.Min(p => Vector2.Dot(p, axis)), aMax = a.Max(p => Vector2.Dot(p, axis));
					float bMin = b.Min(p => Vector2.Dot(p, axis)), bMax = b.Max(p => Vector2.Dot(p, axis));
					float eps = 1e-5f * axis.magnitude;
					if (aMax <= bMin + eps || bMax <= aMin + eps)
					{
						return false;
					}
				}
			}
			return true;
		}
	}
}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode
	{
		Off = 0,
		On = 1,
		TwoSided = 2,
		ShadowsOnly = 3
	}

	public enum LightProbeUsage
	{
		Off = 0,
		BlendProbes = 1,
		UseProxyVolume = 2,
		CustomProvided = 4
	}

	public enum ReflectionProbeUsage
	{
		Off = 0,
		BlendProbes = 1,
		BlendProbesAndSkybox = 2,
		Simple = 3
	}
}
