/*
 * Reports screen density as Screen.dpi divided by 160, so 320 DPI gives 2.
 */
using UnityEngine;

namespace LanvaRa
{
	public static class DeviceDisplay
	{
		private const int mediumDpi = 160; // baseline value

		public static float Density
		{
			get
			{
				return Screen.dpi / mediumDpi;
			}
		}

		public static float NativeDensity
		{
			get
			{
				return Screen.dpi / mediumDpi;
			}
		}
	}
}
