using UnityEngine;

/// <summary>
/// Description: Display field with disabled interactivity.
/// </summary>
public class ShowOnlyAttribute : PropertyAttribute
{
}
