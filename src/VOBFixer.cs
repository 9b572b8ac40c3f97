using UnityEngine;



/* VOBFixer.cs
 * 
 * Fixes for batched meshes
 * 
 */
public class VOBFixer : MonoBehaviour {
	//== private "class" variables ==
	
	private MeshRenderer myRenderer;
	private GameObject newObj;
	private Mesh newMesh;
	private static Vector3[] zeroVerts= { new Vector3(0,0,0), new Vector3(0,0,0), new Vector3(0,0,0) };
	private static int[] triArry= { 0, 1, 2 };
	private bool ping= false;

	// Use this for initialization
	void Start () {
		//== first, create a "fake" replacement mesh
		myRenderer= GetComponent<MeshRenderer>();
		
		// A single triangle with all three vertices at the origin covers no area, so it draws
		// nothing visible.
		newMesh= new Mesh();
		newMesh.vertices= zeroVerts;
		newMesh.triangles= triArry;

        // The companion object is named after this one with a _VOB suffix.
        string newObjName = gameObject.name + "_VOB";

		newObj= new GameObject(newObjName);

		newObj.AddComponent("MeshFilter");
		newObj.AddComponent("MeshRenderer");
		
		MeshFilter mf= newObj.GetComponent<MeshFilter>();
		mf.mesh= newMesh;
		
		MeshRenderer ms= newObj.GetComponent<MeshRenderer>();
		// Bounds is a struct, so it is set on a copy and given back; the renderer's bounds (which
		// cannot be set) follow those of its mesh.
		Bounds bounds= ms.bounds;
		bounds.SetMinMax( new Vector3(-10000,-10000,-10000), new Vector3(10000,10000,10000) );
		newMesh.bounds= bounds;
		
		Refresh();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Copies this renderer's current material onto the companion. Call it again after that
	/// material changes.
	/// </summary>
	public void Refresh() {
		Material m= myRenderer.sharedMaterial;

		MeshRenderer omr= newObj.GetComponent<MeshRenderer>();
		omr.sharedMaterial= m;
		omr.material= m;
	}

}
