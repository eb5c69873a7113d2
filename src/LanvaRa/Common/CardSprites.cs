/*
 * Sprite tables indexed by raw enum values: rank sprites in a red and a black list, suit sprites,
 * and face sprites per suit then per rank. Each list must follow its enum's order, suits as in the
 * header tip, and an index past a list's end throws.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LanvaRa.Common
{
	[Serializable]
	public class CardSprites
	{
		[SerializeField] 
		private List<Sprite> _redRanksSprites;
		[SerializeField] 
		private List<Sprite> _blackRanksSprites;
		
		[Header("Tip: Hearts->Diamonds->Clubs->Spades")]
		[SerializeField] 
		private List<Sprite> _suitsSprites;

		[SerializeField] 
		private List<FacesList> _facesSprites;

		[Serializable]
		public class FacesList
		{
			[SerializeField] 
			private List<Sprite> _ranks;

			public List<Sprite> Ranks
				=> _ranks;
		}

		public Sprite GetRedSprite(CardRank rank)
		{
			return _redRanksSprites[(short)rank];
		}
		
		public Sprite GetBlackSprite(CardRank rank)
		{
			return _blackRanksSprites[(short)rank];
		}
		
		public Sprite GetSprite(CardSuit suit)
		{
			return _suitsSprites[(short)suit];
		}
		
		public Sprite GetFaceSprite(CardSuit suit, CardRank rank)
		{
			return _facesSprites[(short) suit].Ranks[(short) rank];
		}
	}
}
