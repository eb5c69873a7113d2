using UnityEngine;

namespace EasyEditor
{
    /// <summary>
    /// Property attribute use with string value to display a path possibly relative or absolute
    /// </summary>
    public class PathAttribute : PropertyAttribute
    {

    }
}
