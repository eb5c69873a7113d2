/*
 * A MaskableGraphic that builds an empty mesh and ignores material and vertex dirtying. It
 * therefore still takes part in raycasts and masking as a Graphic without drawing anything.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.UI.Extensions
{
    [AddComponentMenu("Layout/Extensions/NonDrawingGraphic")]
    public class NonDrawingGraphic : MaskableGraphic
    {
        public NonDrawingGraphic()
        {
        }

        public override void SetMaterialDirty() { return; }
        public override void SetVerticesDirty() { return; }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            // Clearing leaves zero vertices, so nothing is rendered even if a mesh rebuild does
            // run.
            vh.Clear();
        }
    }
}
