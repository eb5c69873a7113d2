/*
 * Two identical pairs of an abstract armor base and a subclass, showing group-tagged fields and
 * methods under inheritance. HighlightArmor is virtual, so a SublimeArmor instance runs the
 * override and logs the subclass message. DisplayBaseClassName is not virtual and always logs the
 * base text. Because the base classes are abstract, Unity cannot add them as components, so only
 * the subclasses can be attached.
 */
using UnityEngine;

namespace EasyEditor
{
    public abstract class ArmorBaseClass1 : MonoBehaviour
    {
        [Inspector(group = "Attributes")]
        public GameObject armor;
        public float protection;

        [Inspector(group = "Methods")]
        public virtual void HighlightArmor()
        {
            Debug.Log("BaseClass Highlight Armor");
        }

        [Inspector(group = "Methods")]
        public void DisplayBaseClassName()
        {
            Debug.Log("ArmorBaseClass");
        }
    }

    public class SublimeArmor1 : ArmorBaseClass1
    {
        [Inspector(group = "Attributes")]
        public Color sublimeColor;

        /// <summary>
        /// The override repeats the group tag that the base method carries.
        /// </summary>
        [Inspector(group = "Methods")]
        public override void HighlightArmor()
        {
            Debug.Log("SublimeArmor Highlight Armor");
        }
    }

    public abstract class ArmorBaseClass2 : MonoBehaviour
    {
        [Inspector(group = "Attributes")]
        public GameObject armor;
        public float protection;

        [Inspector(group = "Methods")]
        public virtual void HighlightArmor()
        {
            Debug.Log("BaseClass Highlight Armor");
        }

        [Inspector(group = "Methods")]
        public void DisplayBaseClassName()
        {
            Debug.Log("ArmorBaseClass");
        }
    }

    public class SublimeArmor2 : ArmorBaseClass2
    {
        [Inspector(group = "Attributes")]
        public Color sublimeColor;

        [Inspector(group = "Methods")]
        public override void HighlightArmor()
        {
            Debug.Log("SublimeArmor Highlight Armor");
        }
    }
}
