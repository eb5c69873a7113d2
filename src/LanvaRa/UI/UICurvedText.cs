/*
 * On Start, moves the vertices of each character so that the center of its quad lands on the
 * origin, then pushes the edited vertices back to the text mesh. Original positions are read from
 * a copy of the mesh data and written into the live mesh arrays, so reads are not affected by
 * earlier writes. This runs once, so text changed after Start is regenerated without this offset.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace LanvaRa.UI
{
    public class UICurvedText : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _valueLabel;

        private TMP_Text _textComponent;
        
        private void Start()
        {
            _textComponent = GetComponent<TMP_Text>();
            // Force the text object to be generated.
            _textComponent.ForceMeshUpdate();
    
            var textInfo = _textComponent.textInfo;
            var meshInfo = textInfo.CopyMeshInfoVertexData();

            var characterCount = textInfo.characterCount;
            
            // Iterate over each character.
            for (int i = 0; i < characterCount; i++)
            {
                // Get the index and coordinates of the current symbol.
                var materialIndex = textInfo.characterInfo[i].materialReferenceIndex;
                // TextMesh Pro stores four vertices per character quad starting at this index; 0
                // and 2 are opposite corners, so their midpoint is the quad's center.
                var vertexIndex = textInfo.characterInfo[i].vertexIndex;
                // Retrieve the current character's vertices.
                Vector3[] vertices = meshInfo[materialIndex].vertices;
                
                // Get the center coordinate of the current character.
                Vector2 charMidBasline = (vertices[vertexIndex + 0] + vertices[vertexIndex + 2]) / 2;
                // Converting through Vector2 drops z, so the subtraction moves only x and y and
                // each vertex keeps its depth.
                Vector3 offset = charMidBasline;

                Vector3[] destinationVertices = textInfo.meshInfo[materialIndex].vertices;
                
                destinationVertices[vertexIndex + 0] = vertices[vertexIndex + 0] - offset;
                destinationVertices[vertexIndex + 1] = vertices[vertexIndex + 1] - offset;
                destinationVertices[vertexIndex + 2] = vertices[vertexIndex + 2] - offset;
                destinationVertices[vertexIndex + 3] = vertices[vertexIndex + 3] - offset;
            }

            // Without this call the edited vertex arrays are never uploaded, and the text keeps
            // showing its original layout.
            _textComponent.UpdateVertexData();
        }
    }
}
