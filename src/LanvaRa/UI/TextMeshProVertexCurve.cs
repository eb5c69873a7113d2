/*
 * Bends a TextMeshPro text along an AnimationCurve and fans its characters by angle. LateUpdate
 * rebuilds the mesh only when the text or the object's position changes. It moves each visible
 * character's quad to its centre, rotates and raises it, and writes the vertices back.
 * SetCurveScale changes the lift and forces the next rebuild.
 */
using TMPro;
using UnityEngine;

namespace LanvaRa.UI
{
    public class TextMeshProVertexCurve : MonoBehaviour
    {
        
        [SerializeField]
        private AnimationCurve _curve;

        private TMP_Text _textComponent;

        [SerializeField]
        private float _angleMultiplier = 1.0f;
        [SerializeField]
        private float _curveScale = 50f;

        private string _text = string.Empty;
        private Vector3 _currentPos = Vector3.zero;

        private void Awake()
        {
            _textComponent = GetComponent<TMP_Text>();
        }

        private void LateUpdate()
        {

            // Rebuilds only when the text, position or curve scale changes, since ForceMeshUpdate
            // and rewriting vertices every frame is costly.
            if(_text == _textComponent.text && transform.position == _currentPos)
            {
                return;
            }

            _text = _textComponent.text;
            _currentPos = transform.position;

            // Regenerates the straight layout first, so each pass bends fresh vertices rather than
            // ones already bent; the copy below then serves as an unchanging source while meshInfo
            // is overwritten.
            _textComponent.ForceMeshUpdate();

            TMP_TextInfo textInfo = _textComponent.textInfo;
            int characterCount = textInfo.characterCount;

            Matrix4x4 matrix;
            
            
            
            TMP_MeshInfo[] cachedMeshInfoVertexData = textInfo.CopyMeshInfoVertexData();

            // Text of three or fewer characters stays straight. Because _text is already updated,
            // this is not retried until the text or position changes.
            if (characterCount <= 3)
                return;

            for (int i = 0; i < characterCount; i++)
            {
                TMP_CharacterInfo charInfo = textInfo.characterInfo[i];

                if (!charInfo.isVisible)
                    continue;

                int materialReferenceIndex = textInfo.characterInfo[i].materialReferenceIndex;
                int vertexIndex = textInfo.characterInfo[i].vertexIndex;

                Vector3[] sourceVertices = cachedMeshInfoVertexData[materialReferenceIndex].vertices;

                // Midpoint of vertices 0 and 2, the quad's opposite corners. Subtracting it puts
                // the character's centre at the origin, so the rotation turns the character in
                // place.
                Vector2 charMidBasline = (sourceVertices[vertexIndex + 0] + sourceVertices[vertexIndex + 2]) / 2f;
                Vector3 offset = charMidBasline;

                Vector3[] destinationVertices = textInfo.meshInfo[materialReferenceIndex].vertices;

                destinationVertices[vertexIndex + 0] = sourceVertices[vertexIndex + 0] - offset;
                destinationVertices[vertexIndex + 1] = sourceVertices[vertexIndex + 1] - offset;
                destinationVertices[vertexIndex + 2] = sourceVertices[vertexIndex + 2] - offset;
                destinationVertices[vertexIndex + 3] = sourceVertices[vertexIndex + 3] - offset;

                // Sampled from 0 at the first character to 1 at the last. With 5 characters,
                // character 2 samples 0.5, and a curve value of 0.2 at scale 50 lifts it by 10.
                // Invisible characters still count in i.
                float curveMul = _curve.Evaluate((float)i / (characterCount - 1));
               

                Vector3 offsetCurve = new Vector3(0, curveMul * _curveScale, 0);

                

                // With 10 characters and a multiplier of 1, the first character turns by 5
                // degrees, the sixth by 0 and the last by -4.
                float curveAngle = -(i - (characterCount / 2f)) * _angleMultiplier;
                matrix = Matrix4x4.TRS(offsetCurve, Quaternion.Euler(0, 0, curveAngle), Vector3.one);

                destinationVertices[vertexIndex + 0] = matrix.MultiplyPoint3x4(destinationVertices[vertexIndex + 0]);
                destinationVertices[vertexIndex + 1] = matrix.MultiplyPoint3x4(destinationVertices[vertexIndex + 1]);
                destinationVertices[vertexIndex + 2] = matrix.MultiplyPoint3x4(destinationVertices[vertexIndex + 2]);
                destinationVertices[vertexIndex + 3] = matrix.MultiplyPoint3x4(destinationVertices[vertexIndex + 3]);

                destinationVertices[vertexIndex + 0] += offset;
                destinationVertices[vertexIndex + 1] += offset;
                destinationVertices[vertexIndex + 2] += offset;
                destinationVertices[vertexIndex + 3] += offset;
            }

            // Writes back every sub-mesh, one per material index.
            for (int i = 0; i < textInfo.meshInfo.Length; i++)
            {
				textInfo.meshInfo[i].mesh.vertices = textInfo.meshInfo[i].vertices;

                _textComponent.UpdateGeometry(textInfo.meshInfo[i].mesh, i);
            }
        }

        public void SetCurveScale(float curveScale)
        {
            _curveScale = curveScale;
            // Clearing the cached text makes the next LateUpdate comparison fail for any non-null
            // text, so the mesh rebuilds with the new scale.
            _text = null;
        }
    }
}
