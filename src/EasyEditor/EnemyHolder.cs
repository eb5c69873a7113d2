/*
 * Holds EasyEditorEnemy2 references in one array, marked Selectable.
 */
using UnityEngine;

namespace EasyEditor
{
    public class EnemyHolder : MonoBehaviour
    {
        [Selectable]
        public EasyEditorEnemy2[] enemies;
    }
}
