/*
 * Sample enemy whose fields fall into three inspector groups: Description, Skills and Personality.
 * Only the first field of each group carries the group tag.
 */
using UnityEngine;

namespace EasyEditor
{
    public class TabInterfaceEnemy : MonoBehaviour
    {

        public enum EnemyType
        {
            Dwarf,
            Angel,
            Wolf
        }

        [Inspector(group = "Description")]
        public string enemyName;
        public EnemyType type;
        public int age;
        public Color skinColor;

        [Inspector(group = "Skills")]
        public float speed;
        public int height;
        public bool canJump;

        [Inspector(group = "Personality")]
        public int charisma;
        public int generosity;
        public int positivism;
    }
}
