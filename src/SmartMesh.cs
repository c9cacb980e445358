using System.Collections.Generic;
using UnityEngine;
using System.Linq;


/// <summary>
/// Una classe che è in grado di generare mesh nel modo
/// più semplice possibile. Per ogni aggiunta possiede un oggetto
/// da utilizzare come handle per cancellare le facce e/o i vertici al suo interno 
/// </summary>
public class SmartMesh {
	public List<Quad> quads;
	public List<Vector3> verts;
	public List<Vector2> uvs;

	/// <summary>
	/// Indices of vertices forming the triangles of the mesh
	/// </summary>
	private List<int> tris{
		// Rebuilt on every read. Each quad is split into triangles 0-1-2 and 0-2-3, so the vertex
		// order in a quad sets the winding.
		get {
			List<int> newTris = new List<int>();
			foreach(Quad quad in quads) {
				if (!quad.isActive)
					continue;
				newTris.Add(quad.verts[0]);
				newTris.Add(quad.verts[1]);
				newTris.Add(quad.verts[2]);
				newTris.Add(quad.verts[0]);
				newTris.Add(quad.verts[2]);
				newTris.Add(quad.verts[3]);
			}			
			return newTris;
		}
	}
	/// <summary>
	/// Groups triangles by submesh index. Inactive quads are left out, while their vertices stay in
	/// verts.
	/// </summary>
	private Dictionary<int, List<int>> subTris {
		get {
			Dictionary<int, List<int>> newSubTris = 
				new Dictionary<int, List<int>>();
			foreach(Quad quad in quads) {
				if (!quad.isActive)
					continue;
				if(!newSubTris.ContainsKey(quad.submesh))
					newSubTris.Add(quad.submesh, new List<int>());
				newSubTris[quad.submesh].Add(quad.verts[0]);
				newSubTris[quad.submesh].Add(quad.verts[1]);
				newSubTris[quad.submesh].Add(quad.verts[2]);
				newSubTris[quad.submesh].Add(quad.verts[0]);
				newSubTris[quad.submesh].Add(quad.verts[2]);
				newSubTris[quad.submesh].Add(quad.verts[3]);
			}			
			return newSubTris;
		}
	}

	public SmartMesh() {
		verts = new List<UnityEngine.Vector3>();
		uvs = new List<Vector2>();
		quads = new List<Quad>();
	}

	/// <summary>
	/// UVs are generated only when their count differs from the vertex count. Submesh indices
	/// should run from 0 with no gaps, because subMeshCount is the number of distinct keys.
	/// </summary>
	public Mesh createMesh(string name) {
		Mesh mesh = new Mesh ();
		mesh.name = name;
		mesh.vertices = verts.ToArray ();
		// if uv has been bypassed set it programmatically
		if (uvs.Count != verts.Count)
			planarUVMapping ();
		mesh.uv = uvs.ToArray ();
		Dictionary<int, List<int>> subtris = subTris;
		mesh.subMeshCount = subtris.Keys.Count;
		foreach(int i in subTris.Keys)
			mesh.SetTriangles(subtris[i].ToArray(), i);
		return mesh;
	}

	/// <summary>
	/// Maps x and y across the bounding box into 0..1 and ignores z. Example: a vertex at (1,2) in
	/// a box from (0,0) to (2,4) gets UV (0.5,0.5). Needs at least one vertex. A box with zero
	/// width or height gives a division by zero. UVs already in the list are replaced.
	/// </summary>
	public void planarUVMapping() {
		uvs.Clear();
		Bounds bounds = new Bounds (verts [0], Vector3.zero);
		for (int i = 1; i < verts.Count; ++i) {
			bounds.Encapsulate(verts[i]);
		}
		foreach (Vector3 vertice in verts) {
			Vector2 relVertice = vertice - bounds.min;
			relVertice.Set(relVertice.x/ bounds.size.x, 
			               relVertice.y/ bounds.size.y);
			uvs.Add (relVertice);
		}
	}

	/// <summary>
	/// Takes an index into quads and only marks that quad inactive, so the indices of the other
	/// quads stay valid.
	/// </summary>
	public void removeQuad(int quad) {
		quads [quad].isActive = false;
	}

	/// <summary>
	/// Holds four indices into SmartMesh.verts in winding order, plus the submesh it belongs to.
	/// </summary>
	public class Quad{
		public List<int> verts;
		public int submesh = 0;
		public bool isActive = true;
		
		public Quad(int v1, int v2, int v3, int v4){
			verts = new List<int>(4);
			verts.Add(v1);
			verts.Add(v2);
			verts.Add(v3);
			verts.Add(v4);
		}
	}
}
