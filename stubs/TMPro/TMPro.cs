// Stand-in for TextMesh Pro: text components that keep text and color, lay characters out on a fixed-advance grid (quads), input field and font coverage.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
	/// Characters advance half the font size and lines are 1.2 font sizes apart.
	public abstract class TMP_Text : MaskableGraphic
	{
		private const float Advance = 0.5f;
		private const float LineHeight = 1.2f;

		private string _text = string.Empty;
		private float _fontSizeBase = 36f;
		private float _fontSize = 36f;
		private float _fontSizeMin = 18f;
		private float _fontSizeMax = 72f;
		private TMP_FontAsset _font;
		[NonSerialized]
		private TMP_TextInfo _textInfo;
		[NonSerialized]
		private Mesh _mesh;

		public virtual string text
		{
			get => _text;
			// Setting text only stores it in this stub; textInfo and the mesh change only when
			// ForceMeshUpdate runs, whereas TextMesh Pro marks the text dirty and rebuilds on its
			// own.
			set => _text = value;
		}

		public float alpha
		{
			get => color.a;
			set
			{
				Color c = color;
				color = new Color(c.r, c.g, c.b, value);
			}
		}

		public float fontSize
		{
			get => _fontSize;
			set
			{
				_fontSizeBase = value;
				_fontSize = value;
			}
		}

		public float fontSizeMin
		{
			get => _fontSizeMin;
			set => _fontSizeMin = value;
		}

		public float fontSizeMax
		{
			get => _fontSizeMax;
			set => _fontSizeMax = value;
		}

		public TMP_FontAsset font
		{
			get => _font != null ? _font : TMP_FontAsset.Default;
			set => _font = value;
		}

		public TMP_TextInfo textInfo => _textInfo ??= new TMP_TextInfo();

		public void ForceMeshUpdate()
		{
			string s = _text ?? string.Empty;
			Rect r = rectTransform != null ? rectTransform.rect : default;
			// The size resets to the one last set, with no auto-sizing between fontSizeMin and
			// fontSizeMax and no word wrap. Lines break only at '\n'. At size 36 each character
			// steps 18 across and each line sits 43.2 lower.
			_fontSize = _fontSizeBase;

			float size = _fontSize;
			int visible = 0;
			foreach (char c in s)
			{
				if (!char.IsWhiteSpace(c))
				{
					visible++;
				}
			}
			var chars = new TMP_CharacterInfo[s.Length];
			var vertices = new Vector3[visible * 4];
			float x = r.xMin;
			int line = 0;
			int v = 0;
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				chars[i] = new TMP_CharacterInfo { character = c, isVisible = !char.IsWhiteSpace(c), materialReferenceIndex = 0, vertexIndex = v };
				if (c == '\n')
				{
					line++;
					x = r.xMin;
					continue;
				}
				if (chars[i].isVisible)
				{
					float bottom = r.yMax - (line + 1) * LineHeight * size;
					float right = x + Advance * size;
					vertices[v] = new Vector3(x, bottom, 0f);
					vertices[v + 1] = new Vector3(x, bottom + size, 0f);
					vertices[v + 2] = new Vector3(right, bottom + size, 0f);
					vertices[v + 3] = new Vector3(right, bottom, 0f);
					v += 4;
				}
				x += Advance * size;
			}
			_mesh ??= new Mesh();
			_mesh.vertices = (Vector3[])vertices.Clone();
			TMP_TextInfo info = textInfo;
			info.characterCount = s.Length;
			info.characterInfo = chars;
			info.meshInfo = new[] { new TMP_MeshInfo { mesh = _mesh, vertices = vertices } };
		}

		public void UpdateVertexData()
		{
			foreach (TMP_MeshInfo info in textInfo.meshInfo)
			{
				info.mesh.vertices = (Vector3[])info.vertices.Clone();
			}
		}

		public void UpdateGeometry(Mesh mesh, int index)
		{
			// Only the bounds are recalculated here; TextMesh Pro also hands the mesh to the
			// renderer.
			mesh.RecalculateBounds();
		}
	}

	public class TextMeshProUGUI : TMP_Text
	{
	}

	public class TextMeshPro : TMP_Text
	{
	}

	public struct TMP_CharacterInfo
	{
		public char character;
		public bool isVisible;
		public int materialReferenceIndex;
		public int vertexIndex;
	}

	public struct TMP_MeshInfo
	{
		public Mesh mesh;
		public Vector3[] vertices;
	}

	public class TMP_TextInfo
	{
		public int characterCount;
		public TMP_CharacterInfo[] characterInfo = Array.Empty<TMP_CharacterInfo>();
		public TMP_MeshInfo[] meshInfo = Array.Empty<TMP_MeshInfo>();

		// Copies of the vertex arrays, so edits to meshInfo leave them untouched.
		public TMP_MeshInfo[] CopyMeshInfoVertexData()
		{
			var copy = new TMP_MeshInfo[meshInfo.Length];
			for (int i = 0; i < meshInfo.Length; i++)
			{
				copy[i] = new TMP_MeshInfo { mesh = meshInfo[i].mesh, vertices = (Vector3[])meshInfo[i].vertices?.Clone() };
			}
			return copy;
		}
	}

	/// A font covering Latin, Greek, Cyrillic, general punctuation and currency signs.
	public class TMP_FontAsset : ScriptableObject
	{
		private static readonly (char First, char Last)[] s_ranges =
		{
			('\u0020', '\u007E'), ('\u00A0', '\u024F'), ('\u0370', '\u03FF'), ('\u0400', '\u052F'), ('\u2000', '\u206F'), ('\u20A0', '\u20BF')
		};

		private static TMP_FontAsset s_default;

		static TMP_FontAsset()
		{
			Simulation.Resetting += () => s_default = null;
		}

		internal static TMP_FontAsset Default
		{
			get
			{
				if (s_default == null)
				{
					s_default = CreateInstance<TMP_FontAsset>();
					s_default.name = "Default Font";
				}
				return s_default;
			}
		}

		public bool HasCharacters(string text, out List<char> missingCharacters)
		{
			missingCharacters = new List<char>();
			if (text == null)
			{
				return false;
			}
			foreach (char c in text)
			{
				// Coverage comes from the fixed ranges above, not from the glyphs of this font
				// asset as in TextMesh Pro.
				if (Array.FindIndex(s_ranges, range => c >= range.First && c <= range.Last) < 0)
				{
					missingCharacters.Add(c);
				}
			}
			return missingCharacters.Count == 0;
		}
	}

	/// Setting text raises onValueChanged when it changes.
	public class TMP_InputField : Selectable
	{
		[Serializable]
		public class OnChangeEvent : UnityEvent<string>
		{
		}

		private string _text = string.Empty;
		private OnChangeEvent _onValueChanged = new OnChangeEvent();

		public OnChangeEvent onValueChanged
		{
			get => _onValueChanged;
			set => _onValueChanged = value;
		}

		public string text
		{
			get => _text;
			set
			{
				value ??= string.Empty;
				if (_text != value)
				{
					_text = value;
					_onValueChanged?.Invoke(_text);
				}
			}
		}
	}
}
