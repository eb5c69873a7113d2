/*
 * Serializable leaderboard entry holding an id and platform-dependent data, whose Value GsId
 * returns.
 */
using System;
using LanvaRa.Common;
using UnityEngine;

namespace LanvaRa.Common
{
	[Serializable]
	public class Leaderboard
	{
		[SerializeField] private string _id;
		[SerializeField] private PlatformDependentData _gsId;

		public string Id
		{
			get { return _id; }
		}

		public string GsId
		{
			get { return _gsId.Value; }
		}
	}
}
