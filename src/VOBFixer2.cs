/*
 * Swaps between two copies of this object's mesh on alternate frames. Refresh must be called to
 * build the copies, and until then Update returns early. Afterwards, each frame recalculates the
 * next copy's bounds and assigns that copy to the filter.
 */
using UnityEngine;



/* VOBFixer2.cs (aka VOBber)
 * 
 * Fixes for batched meshes
 * 
 */
public class VOBFixer2 : MonoBehaviour {
	//== private "class" variables ==
	
	private MeshFilter myFilter;
	private Mesh myMesh;
	private Mesh newMesh1;
	private Mesh newMesh2;
	private bool ping= false;

	// Use this for initialization
	void Start () {
		myFilter= GetComponent<MeshFilter>();
	}
	
	// Update is called once per frame
	void Update () {
		if (myMesh== null || newMesh1==null || newMesh2==null) return;
		
		if (ping) {
			newMesh1.RecalculateBounds();
			myFilter.mesh= newMesh1;
			
			myFilter.sharedMesh= newMesh1;
			
			ping= false;
		} else {
			newMesh2.RecalculateBounds();
			myFilter.mesh= newMesh2;
			
			myFilter.sharedMesh= newMesh2;
			
			ping= true;
		}
	}

	public void Refresh() {
		myFilter= GetComponent<MeshFilter>();
				
		myMesh= myFilter.mesh;

		newMesh1= new Mesh();
		newMesh2= new Mesh();
	
		CopyMesh(myMesh, newMesh1);
		CopyMesh(myMesh, newMesh2);
		
	}
	
	private void CopyMesh(Mesh m1, Mesh m2) {
		// Vertices are set before triangles because Unity rejects triangle indices beyond the
		// current vertex count.
		m2.vertices= m1.vertices;

		m2.uv= m1.uv;
		m2.uv1= m1.uv1;
		m2.uv2= m1.uv2;

		m2.colors= m1.colors;
		m2.triangles= m1.triangles;
		m2.normals= m1.normals;
	}

}
