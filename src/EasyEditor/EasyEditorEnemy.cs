/*
 * Sample MonoBehaviours that tag fields and a method with EasyEditor attributes: group names, an
 * order, a tooltip, comment boxes and an image path. EasyEditorEnemy and EasyEditorEnemy2 declare
 * the same members. They differ only in that the second marks its three groups foldable.
 * EasyEditorEnemy3 inherits the second and adds one field to an inherited group. Apart from
 * GetIntoFuryState, no member here runs any logic.
 */
using UnityEngine;
using System.Collections.Generic;

namespace EasyEditor
{
    public class EasyEditorEnemy : MonoBehaviour
    {
        /// <summary>
        /// The string value is the asset path of the image that ImageAttribute shows.
        /// </summary>
        [ImageAttribute]
        public string easyEditorImage = "Assets/EasyEditor/Examples/icon.png";
        [Inspector(group = "Game Designer Settings")]
        public Color skinColor;
        public float maxSpeed;
        public AnimationCurve attackAnimCurve;
        public Vector3 initialPosition;
        [EETooltip("Trigger the fury state")]
        [Inspector(group = "Game Designer Settings", order = 1)]
        public void GetIntoFuryState()
        {
            Debug.Log("Here starts the fury state !!!");
            GetComponent<Animation>().Play();
        }
        [Inspector(group = "Advanced Settings", groupDescription = "These settings can only be tuned by a programmer. Do not change any of these settings.")]
        [Comment("Target cannot exceed a number of 10.")]
        public List<Bounds> listOfTarget;

        public List<Collider> BodyColliders;


        public float height = 3f;

        [Inspector(group = "Basic Settings")]
        [Comment("this option is not optimized for mobiles.")]
        public bool usePhysic = true;
    }

    public class EasyEditorEnemy2 : MonoBehaviour
    {
        [ImageAttribute]
        public string easyEditorImage = "Assets/EasyEditor/Examples/icon.png";
        /// <summary>
        /// The only change from EasyEditorEnemy is foldable = true on each group tag.
        /// </summary>
        [Inspector(group = "Game Designer Settings", foldable = true)]
        public Color skinColor;
        public float maxSpeed;
        public AnimationCurve attackAnimCurve;
        public Vector3 initialPosition;
        [EETooltip("Trigger the fury state")]
        [Inspector(group = "Game Designer Settings", order = 1)]
        public void GetIntoFuryState()
        {
            Debug.Log("Here starts the fury state !!!");
            GetComponent<Animation>().Play();
        }
        [Inspector(group = "Advanced Settings", foldable = true, groupDescription = "These settings can only be tuned by a programmer. Do not change any of these settings.")]
        [Comment("Target cannot exceed a number of 10.")]
        public List<Bounds> listOfTarget;

        public List<Collider> BodyColliders;


        public float height = 3f;

        [Inspector(group = "Basic Settings", foldable = true)]
        [Comment("this option is not optimized for mobiles.")]
        public bool usePhysic = true;
    }

    public class EasyEditorEnemy3 : EasyEditorEnemy2
    {
        /// <summary>
        /// Its order of 101 is well above the order 1 given to the inherited method in the same
        /// group.
        /// </summary>
        [InspectorAttribute(group = "Game Designer Settings", order = 101)]
        public float waterSpeed;
    }
}
