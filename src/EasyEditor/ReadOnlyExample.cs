/*
 * On Start, fills a read-only Weapon array from this object and its children, then moves each
 * weapon it finds to the world origin.
 */
using UnityEngine;

namespace EasyEditor
{
    public class Weapon : MonoBehaviour
    { }

    public class ReadOnlyExample : MonoBehaviour
    {
        [ReadOnlyAttribute]
        [Message("The weapon list is initialized at start with weapon under this game object.")]
        [SerializeField]
        Weapon[] weaponList;

        void Start()
        {
            // This replaces any value serialized in the inspector.
            weaponList = GetComponentsInChildren<Weapon>();

            foreach (var weapon in weaponList)
            {
                weapon.transform.position = Vector3.zero;
            }
        }
    }
}
