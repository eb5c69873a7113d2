/*
 * A component exposing one list of Bounds, with a Comment box shown above it in the inspector.
 */
using UnityEngine;
using System.Collections.Generic;
using EasyEditor;

public class EnemyListenListEvent : MonoBehaviour {
    [Comment("Bounds will be assigned a default value when added into the list. A debug message will be displayed when removing the bounds from the list. Check the corresponing editor script for more information")]
    public List<Bounds> listOfTarget;
}
