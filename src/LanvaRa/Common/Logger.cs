using UnityEngine;

namespace LanvaRa.Common
{
	/// <summary>
	/// The project's log calls; inside LanvaRa.Common it is found before UnityEngine.Logger.
	/// </summary>
	public static class Logger
	{
		public static void Warning(string message)
		{
			Debug.LogWarning(message);
		}
	}
}
