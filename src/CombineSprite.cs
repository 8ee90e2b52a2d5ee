/*
 * Builds a mesh at start, in edit mode as well as in play, from the serialized vertex,
 * triangle-index and UV arrays. It hands the mesh to a MeshFilter and to an unshadowed
 * MeshRenderer, adding either one when it is missing, and then sums a signed area over the quads.
 */
using UnityEngine;
using UnityEngine.Rendering;

[ExecuteInEditMode]
public class CombineSprite : MonoBehaviour {
    
    public Material spriteMaterial;

    public Vector3[] tempVector3;
    public Vector2[] tempVector2;
    public int[] tempInt;
    public float area;

    protected Mesh _mesh;
    protected MeshRenderer _renderer;

    void Start() {
        area = 0;
        MeshFilter filter = gameObject.GetComponent<MeshFilter>();
        
        if(filter == null) {
            filter = gameObject.AddComponent<MeshFilter>();
        }

        _renderer = gameObject.GetComponent<MeshRenderer>();

        if(_renderer == null) {
            _renderer = gameObject.AddComponent<MeshRenderer>();
        }

        _renderer.shadowCastingMode = ShadowCastingMode.Off;
        _renderer.receiveShadows = false;
        _renderer.sharedMaterial = spriteMaterial;
        
        _mesh = new Mesh();
        _mesh.name = "Quad";

        _mesh.vertices = new Vector3[tempVector3.Length];
        _mesh.vertices = tempVector3;

        _mesh.triangles = new int[tempInt.Length];
        _mesh.triangles = tempInt;

        _mesh.uv = new Vector2[tempVector2.Length];
        _mesh.uv = tempVector2;
        
        _mesh.Optimize();
        _mesh.RecalculateNormals();
        _mesh.RecalculateBounds();

        filter.sharedMesh = _mesh;

        // Reads indices six at a time, so tempInt's length must be a multiple of six; area
        // subtracts x*y of the span from the second to the sixth index's vertex, e.g. (0,1,0)
        // minus (1,0,0) gives (-1,1), so area grows by 1.
        for(int i = 0; i < tempInt.Length; i+=6) {
            Vector3 temp = tempVector3[tempInt[i+5]] - tempVector3[tempInt[i+1]];
            area -= temp.x*temp.y;
        }

    }
    
}
