/*
 * Draws a rectangular frame around the category. The inner rectangle is bounds grown by margin,
 * and the outer one adds thickness on each side. The ring between them becomes a four-quad mesh on
 * this object's MeshFilter, so bounds must be set before Start.
 */
using System.Collections.Generic;
using UnityEngine;
using NorvaBex.Utils;

public class CategoryBordersScript : MonoBehaviour {
	[HideInInspector]
	public Bounds bounds = new Bounds();
	public Vector2 margin = new Vector2(50, 50);
	
	public Material material;
	public Vector2 thickness = new Vector2(5, 5);
	
	void Start(){
		bounds.Expand(margin);
		// Adding 2 * thickness puts thickness on each side, so a thickness of 5 makes the outer
		// rectangle 10 wider than the inner.
		var outerBounds = new Bounds(bounds.center, bounds.size + 2 * (Vector3) thickness);
		
		SmartMesh sm = new SmartMesh();
		
		List<Vector2> innerVerts = BoundsExt.getVerts(bounds);
		List<Vector2> outerVerts = BoundsExt.getVerts(outerBounds);
		
		// Vertices are interleaved: even indices hold inner corners and odd indices the matching
		// outer corners.
		for(int i = 0; i < 4; i++){
			sm.verts.Add(innerVerts[i]);
			sm.verts.Add(outerVerts[i]);
		}
		
		for(int i = 0; i < 8; i += 2){
			// Each quad joins corner i to the next corner and wraps with % 8, so for i = 6 it uses
			// 6, 7, 1, 0.
			sm.quads.Add(new SmartMesh.Quad(i, i + 1, (i + 3) % 8, (i + 2) % 8));
		}
		
		GetComponent<MeshFilter>().mesh = sm.createMesh("CategoryBorderMesh (Dinamic)");
		
		gameObject.renderer.material = material;
	}
}
