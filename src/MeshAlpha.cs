/*
 * Animable whose property is an alpha value, written into the first four vertex colors of this
 * object's MeshFilter mesh; the mesh is fetched once and then cached.
 */
using System.Collections;
using UnityEngine;

/* Allows to get/set alpha to mesh component */
public class MeshAlpha : Animable {
	
	private float _alpha = 1f;
	private Mesh _mesh;
	
	private Mesh mesh {
		get {
			if (_mesh == null) {
				_mesh = GetComponent<MeshFilter>().mesh;
			}
			return _mesh;
		}
	}
	
	public override float animableProperty {
		get {
			return alpha;
		}
		set {
			alpha = value;
		}
	}

	public float alpha {
		get {
			return _alpha;
		}
		set {
			if (_alpha != value) {
				_alpha = value;
				updateColors();
			}
		}
	}

	/* Update alpha of mesh component */
	public void updateColors(Hashtable eventArgs = null) {
		var colors = mesh.colors;

		// A mesh with fewer than four colors gets four new default colors, which are zero in every
		// channel, and then only their alpha is set.
		if (colors.Length < 4) {
			colors = new Color[4];
		}

		for (int i = 0; i < 4; i++) {
				colors [i].a = alpha;
		}

		mesh.colors = colors;
	}
	
	public void clear() {
		alpha = 1f;
		updateColors();
	}
}
