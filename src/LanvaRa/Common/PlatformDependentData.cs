/*
 * Stores one string per mobile platform as a serializable list. It returns the entry for the
 * current device's platform, or for a given platform, and throws when that platform has no entry.
 */
using System;
using System.Collections.Generic;

namespace LanvaRa.Common
{
	/// <summary>
	/// Platform dependent data.
	/// </summary>
	[Serializable]
	public class PlatformDependentData
	{
		[Serializable]
		public class PlatformDataEntry
		{
			public MobilePlatform Platform;
			public string Data;
		}

		public List<PlatformDataEntry> PlatformData = new List<PlatformDataEntry>();

		public string Value
		{
			get
			{
				var platform = DeviceInfo.MobilePlatform;
				// Find returns the first matching entry, so a later entry for the same platform is
				// never returned.
				var platformEntry = PlatformData.Find((p) => p.Platform == platform);
				if (platformEntry == null)
				{
					throw new Exception("There is no data for platform: {0}".Fmt(platform));
				}

				return platformEntry.Data;
			}
		}

		public string ValueByPlatform(MobilePlatform platform)
		{
			var platformEntry = PlatformData.Find((p) => p.Platform == platform);
			if (platformEntry == null)
			{
				throw new Exception("There is no data for platform: {0}".Fmt(platform));
			}

			return platformEntry.Data;
		}
	}
}
