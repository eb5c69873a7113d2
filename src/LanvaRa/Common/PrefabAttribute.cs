using System;


namespace LanvaRa.Common
{
	/// <summary>
	/// Names the resource a singleton is made from when the scene has none.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class PrefabAttribute : Attribute
	{
		public string Name { get; private set; }

		public PrefabAttribute(string name)
		{
			Name = name;
		}
	}
}
