/*
 * Reads a typed array from JSON shaped as {"array": [...]} by parsing it through a serializable
 * wrapper with JsonUtility.
 */
using UnityEngine;

public class JsonHelper {
	
	public static T[] GetJsonArray<T>(string json)
	{
		Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>> (json);
		return wrapper.array;
	}

	[System.Serializable]
	private struct Wrapper<T>
	{
		public T[] array;
	}
}
