using UnityEngine;

namespace EasyEditor
{
    /// <summary>
    /// Image attribute use to display image above the targeted field in the inspector.
    /// </summary>
    public class ImageAttribute : PropertyAttribute
    {
        /// <summary>
        /// the size of the image
        /// </summary>
        public float size;
        /// <summary>
        /// the alignment of the image
        /// </summary>
        public ImageAlignement alignement = ImageAlignement.Center;
    }
}
