using UnityEngine;

namespace LanvaRa.CrossPromo
{
	/// <summary>
	/// Where the cross-promo cache lives: the downloaded games JSON and one icon per game id.
	/// Read on each use, since the persistent data path is only known at run time.
	/// </summary>
	public static class Constants
	{
		public static string FolderPath => $"{Application.persistentDataPath}/CrossPromo";

		public static string DataPath => $"{FolderPath}/data.json";
	}
}
