// Stand-in for EasyEditor: the inspector attributes and enums the project uses that its copy lacks (no inspector here).
using System;
using UnityEngine;

namespace EasyEditor
{
	public enum ImageAlignement
	{
		Left,
		Center,
		Right
	}

	public enum MessageType
	{
		None,
		Info,
		Warning,
		Error
	}

	public enum IngredientUnit
	{
		Spoon,
		Cup,
		Bowl,
		Piece
	}

	/// Shows the field only while the member named id holds value.
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Method, AllowMultiple = true)]
	public class VisibilityAttribute : Attribute
	{
		public string id;
		public object value;

		public VisibilityAttribute(string id, object value)
		{
			this.id = id;
			this.value = value;
		}
	}

	public class ReadOnlyAttribute : PropertyAttribute
	{
	}

	public class SelectableAttribute : PropertyAttribute
	{
	}
}
