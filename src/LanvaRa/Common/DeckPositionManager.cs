/*
 * Places decks on screen from per-deck-type layouts set in the inspector, with one layout for
 * landscape and one for portrait. Init turns the serialized list into a dictionary keyed by
 * DeckType, and every position query reads from that dictionary. Each query builds a base point
 * from the layout's StartPos, optionally mirrors it around x = 0 and adds a mirror offset, and
 * optionally replaces x or y with a Camera.main viewport conversion. SetUpDecks then spreads a
 * list of decks from that base point by the layout's Spacing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LanvaRa.Common
{
	public class DeckPositionManager : MonoBehaviour
	{
		/// <summary>
		/// Added to x only when the layout is mirrored; the orientation picks which of the two
		/// offsets is used.
		/// </summary>
		[SerializeField]
		private float _landscapeMirrorOffsetX;
		[SerializeField]
		private float _portraitMirrorOffsetX;
		/// <summary>
		/// Init turns this inspector list into the lookup dictionary; each DeckType may appear only
		/// once, since Dictionary.Add throws on a duplicate key.
		/// </summary>
		[SerializeField]
		private List<DeckLayoutParam> _deckLayoutParams;

		/// <summary>
		/// Null until Init runs from Awake or from a Set call; after that it is shared by every
		/// position query.
		/// </summary>
		protected Dictionary<DeckType, DeckLayoutParam> _deckLayoutsParamDictionary;

		private void Awake()
		{
			Init();
		}

		/// <summary>
		/// Calls Init itself, so it works even before Awake has run; an unknown deck type only logs
		/// a warning and leaves the decks where they are.
		/// </summary>
		public virtual void SetDecksPositions(DeckType deckType, List<Deck> decks, float yOffset, bool isLandscape, bool needMirrorX = false, bool keepOrder = false)
		{
			Init();

			if (_deckLayoutsParamDictionary.TryGetValue(deckType, out DeckLayoutParam deckLayoutParam))
			{
				SetUpDecks(deckLayoutParam, decks, yOffset, isLandscape, needMirrorX, keepOrder);
			}
			else
			{
				Logger.Warning($"Deck params by deck type {deckType} were not found.");
			}
		}

		public virtual void SetSingleDeckPosition(DeckType deckType, Deck deck, float yOffset, bool isLandscape, bool needMirrorX = false)
		{
			Init();

			// Mirroring negates the start x, and the mirror offset is zeroed when not mirrored.
			// Example: StartPos.x 2 with offset 0.5 gives -2 + 0.5 = -1.5 when mirrored, and 2
			// when not.
			float mirrorDirection = needMirrorX ? -1 : 1;
			float mirrorOffsetX = isLandscape ? _landscapeMirrorOffsetX : _portraitMirrorOffsetX;
			if (mirrorDirection > 0)
			{
				mirrorOffsetX = 0;
			}

			if (_deckLayoutsParamDictionary.TryGetValue(deckType, out DeckLayoutParam deckLayoutParam))
			{
				LayoutParam layoutParam = isLandscape ? deckLayoutParam.LandscapeParam : deckLayoutParam.PortraitParam;
				float xPos = (mirrorDirection) * (layoutParam.StartPos.x) + (mirrorOffsetX);

				// With IsXRelative, StartPos is read as viewport coordinates and converted through
				// Camera.main, so the x computed above is discarded; mirroring still applies to
				// the world x.
				if (layoutParam.IsXRelative)
				{
					Vector3 pos = Camera.main.ViewportToWorldPoint(layoutParam.StartPos);
					xPos = mirrorDirection * pos.x + mirrorOffsetX;
				}

				// yOffset is added unless the layout ignores it; IsYRelative below overrides both
				// results with the viewport-converted y.
				float yPos = layoutParam.IsIgnoreYOffset
									? layoutParam.StartPos.y
									: layoutParam.StartPos.y + yOffset;

				if (layoutParam.IsYRelative)
				{
					yPos = Camera.main.ViewportToWorldPoint(layoutParam.StartPos).y;
				}

				// The z coordinate is set to 0.
				deck.transform.position = new Vector3(xPos, yPos);
			}
			else
			{
				Logger.Warning($"Deck params by deck type {deckType} were not found.");
			}
		}

		/// <summary>
		/// Same computation as SetSingleDeckPosition, but it returns the point instead of moving a
		/// deck. It does not call Init, so Awake or a Set call must already have built the
		/// dictionary; an unknown type returns Vector3.zero.
		/// </summary>
		public Vector3 GetPosition(DeckType deckType, float yOffset, bool isLandscape, bool needMirrorX = false)
		{
			var position = Vector3.zero;

			float mirrorDirection = needMirrorX ? -1 : 1;
			float mirrorOffsetX = isLandscape ? _landscapeMirrorOffsetX : _portraitMirrorOffsetX;
			if (mirrorDirection > 0)
			{
				mirrorOffsetX = 0;
			}

			if (_deckLayoutsParamDictionary.TryGetValue(deckType, out DeckLayoutParam deckLayoutParam))
			{
				LayoutParam layoutParam = isLandscape ? deckLayoutParam.LandscapeParam : deckLayoutParam.PortraitParam;
				float xPos = (mirrorDirection) * (layoutParam.StartPos.x) + (mirrorOffsetX);

				if (layoutParam.IsXRelative)
				{
					Vector3 pos = Camera.main.ViewportToWorldPoint(layoutParam.StartPos);
					xPos = mirrorDirection * pos.x + mirrorOffsetX;
				}

				float yPos = layoutParam.IsIgnoreYOffset
									? layoutParam.StartPos.y
									: layoutParam.StartPos.y + yOffset;

				if (layoutParam.IsYRelative)
				{
					yPos = Camera.main.ViewportToWorldPoint(layoutParam.StartPos).y;
				}

				position = new Vector3(xPos, yPos);
			}
			else
			{
				Logger.Warning($"Deck params by deck type {deckType} were not found.");
			}

			return position;
		}

		/// <summary>
		/// Returns the layout's Spacing, with x negated when mirrored; an unknown type returns
		/// zero. Like GetPosition, it relies on Init having already run.
		/// </summary>
		public Vector2 GetOffset(DeckType deckType, bool isLandscape, bool needMirrorX = false)
		{
			var offset = (Vector2)Vector3.zero;

			float mirrorDirection = needMirrorX ? -1 : 1;

			if (_deckLayoutsParamDictionary.TryGetValue(deckType, out DeckLayoutParam deckLayoutParam))
			{
				LayoutParam layoutParam = isLandscape ? deckLayoutParam.LandscapeParam : deckLayoutParam.PortraitParam;
				offset.x = (mirrorDirection) * (layoutParam.Spacing.x);
				offset.y = layoutParam.Spacing.y;
			}
			else
			{
				Logger.Warning($"Deck params by deck type {deckType} were not found.");
			}

			return offset;
		}

		/// <summary>
		/// Every deck starts from the same base point, computed as in SetSingleDeckPosition, and
		/// deck i is then shifted by i times Spacing.
		/// </summary>
		protected void SetUpDecks(DeckLayoutParam deckLayoutParam, List<Deck> decks, float yOffset, bool isLandscape, bool needMirrorX, bool keepOrder)
		{
			float mirrorDirection = needMirrorX ? -1 : 1;
			LayoutParam layoutParam = isLandscape ? deckLayoutParam.LandscapeParam : deckLayoutParam.PortraitParam;
			float mirrorOffsetX = isLandscape ? _landscapeMirrorOffsetX : _portraitMirrorOffsetX;
			if (mirrorDirection > 0)
			{
				mirrorOffsetX = 0;
			}

			for (int i = 0; i < decks.Count; i++)
			{
				float xPos = (mirrorDirection) * (layoutParam.StartPos.x) + (mirrorOffsetX);

				if (layoutParam.IsXRelative)
				{
					Vector3 pos = Camera.main.ViewportToWorldPoint(layoutParam.StartPos);
					xPos = mirrorDirection * pos.x + mirrorOffsetX;
				}

				float yPos = layoutParam.IsIgnoreYOffset
									? layoutParam.StartPos.y
									: layoutParam.StartPos.y + yOffset;

				if (layoutParam.IsYRelative)
				{
					yPos = Camera.main.ViewportToWorldPoint(layoutParam.StartPos).y;
				}

				// For the three tableau types the spacing always runs toward +x, even when
				// mirrored. Example: base -1.5 and Spacing.x 1.5, mirrored, puts other decks at
				// -1.5, -3 and -4.5, but tableaus at -1.5, 0 and 1.5.
				float xDirection = mirrorDirection;
				if (deckLayoutParam.Type == DeckType.Tableau ||
					deckLayoutParam.Type == DeckType.PyramidSevenTableau ||
					deckLayoutParam.Type == DeckType.PyramidGizaTableau)
				{
					xDirection = 1.0f;
				}
				decks[i].transform.position = new Vector3(xPos + xDirection * (i * layoutParam.Spacing.x), yPos + i * layoutParam.Spacing.y);
			}

			// keepOrder swaps the computed positions end to end, so with three decks deck 0 and
			// deck 2 trade places; with an odd count the middle deck stays put.
			if (needMirrorX && keepOrder)
			{
				for (int i = 0; i < decks.Count / 2; i++)
				{
					Vector3 temp = decks[i].transform.position;
					decks[i].transform.position = decks[decks.Count - 1 - i].transform.position;
					decks[decks.Count - 1 - i].transform.position = temp;
				}
			}
		}

		/// <summary>
		/// Builds the dictionary once; later calls return at the null check.
		/// </summary>
		private void Init()
		{
			if (_deckLayoutsParamDictionary == null)
			{
				_deckLayoutsParamDictionary = new Dictionary<DeckType, DeckLayoutParam>(_deckLayoutParams.Count);

				for (int i = 0; i < _deckLayoutParams.Count; i++)
				{
					_deckLayoutsParamDictionary.Add(_deckLayoutParams[i].Type, _deckLayoutParams[i]);
				}
			}
		}

		/// <summary>
		/// Pairs a deck type with its landscape and portrait layouts, all read from the inspector.
		/// </summary>
		[System.Serializable]
		protected class DeckLayoutParam
		{
			[SerializeField]
			private DeckType _deckType;
			[SerializeField]
			private LayoutParam _landscapeParam;
			[SerializeField]
			private LayoutParam _portraitParam;

			public DeckType Type
			{
				get { return _deckType; }
			}

			public LayoutParam LandscapeParam
			{
				get { return _landscapeParam; }
			}

			public LayoutParam PortraitParam
			{
				get { return _portraitParam; }
			}
		}

		/// <summary>
		/// StartPos is in world units unless a relative flag makes it viewport coordinates; Spacing
		/// is the step from one deck to the next.
		/// </summary>
		[System.Serializable]
		protected class LayoutParam
		{
			[SerializeField]
			private Vector2 _startPos;
			[SerializeField]
			private Vector2 _spacing;
			[SerializeField]
			private bool _isXRelative;
			[SerializeField]
			private bool _isYRelative;
			[SerializeField]
			private bool _isIgnoreYOffset;

			public Vector2 StartPos
			{
				get { return _startPos; }
			}

			public Vector2 Spacing
			{
				get { return _spacing; }
			}

			public bool IsXRelative
			{
				get { return _isXRelative; }
			}

			public bool IsYRelative
			{
				get { return _isYRelative; }
			}

			public bool IsIgnoreYOffset
			{
				get { return _isIgnoreYOffset; }
			}
		}


	}
}
