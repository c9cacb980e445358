// Stand-in for the Unity engine: built-in components (meshes, renderers, colliders, materials, text, sound, particles, camera). Nothing renders.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public class Mesh : Object {
		Vector3[] _vertices = new Vector3[0];
		Vector2[] _uv = new Vector2[0], _uv1 = new Vector2[0];
		Vector4[] _tangents = new Vector4[0];
		Color[] _colors = new Color[0];
		int[][] triangles = { new int[0] };
		internal Bounds bounds;
		internal MeshFilter owner;

		public Mesh() { }
		internal Mesh(Mesh source) {
			name = source.name + " Instance";
			_vertices = source._vertices; _uv = source._uv; _uv1 = source._uv1; _tangents = source._tangents; _colors = source._colors;
			triangles = source.triangles.Select(t => t.ToArray()).ToArray();
			bounds = source.bounds;
		}

		// Arrays go in and out as copies, as in Unity; setting the vertices recalculates the bounds.
		public Vector3[] vertices {
			get { return _vertices.ToArray(); }
			set {
				_vertices = value.ToArray();
				bounds = new Bounds();
				if (_vertices.Length > 0) bounds = new Bounds(_vertices[0], Vector3.zero);
				foreach (Vector3 v in _vertices) bounds.Encapsulate(v);
			}
		}
		public Vector2[] uv { get { return _uv.ToArray(); } set { _uv = value.ToArray(); } }
		public Vector2[] uv1 { get { return _uv1.ToArray(); } set { _uv1 = value.ToArray(); } }
		public Vector4[] tangents { get { return _tangents.ToArray(); } set { _tangents = value.ToArray(); } }
		public Color[] colors { get { return _colors.ToArray(); } set { _colors = value.ToArray(); } }

		public int subMeshCount {
			get { return triangles.Length; }
			set {
				var resized = new int[value][];
				for (int i = 0; i < value; i++) resized[i] = i < triangles.Length ? triangles[i] : new int[0];
				triangles = resized;
			}
		}
		public void SetTriangles(int[] triangles, int submesh) { this.triangles[submesh] = triangles.ToArray(); }
		public int[] GetTriangles(int submesh) { return triangles[submesh].ToArray(); }
	}

	public class MeshFilter : Component {
		Mesh _mesh;

		public Mesh sharedMesh { get { return _mesh; } set { _mesh = value; } }

		// Reading gives this filter its own copy of a mesh it shares; a mesh nobody owns is used as it is.
		public Mesh mesh {
			get {
				if (_mesh == null) _mesh = new Mesh { owner = this };
				else if (_mesh.owner != this) _mesh = new Mesh(_mesh) { owner = this };
				return _mesh;
			}
			set {
				_mesh = value;
				if (value != null && value.owner == null) value.owner = this;
			}
		}

		internal override void copyFrom(Component original, Cloner cloner) { _mesh = ((MeshFilter)original)._mesh; }
	}

	public class Texture : Object { }

	// A bag of named properties; HasProperty is true for those set (or copied) so far.
	public class Material : Object {
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();
		internal Renderer owner;

		public Material(Material source) {
			if (source == null) return;
			name = source.name;
			foreach (var p in source.properties) properties[p.Key] = p.Value;
		}

		T get<T>(string key, T fallback) { return properties.TryGetValue(key, out object v) ? (T)v : fallback; }

		public bool HasProperty(string propertyName) { return properties.Keys.Any(k => k == propertyName || k.StartsWith(propertyName + "/")); }
		public void SetFloat(string propertyName, float value) { properties[propertyName] = value; }
		public void SetColor(string propertyName, Color color) { properties[propertyName] = color; }
		public Color GetColor(string propertyName) { return get(propertyName, new Color()); }
		public void SetTexture(string propertyName, Texture texture) { properties[propertyName] = texture; }
		public void SetTextureScale(string propertyName, Vector2 scale) { properties[propertyName + "/scale"] = scale; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { properties[propertyName + "/offset"] = offset; }

		public Texture mainTexture { get { return get<Texture>("_MainTex", null); } }
		public Vector2 mainTextureScale { get { return get("_MainTex/scale", Vector2.one); } }
		public Vector2 mainTextureOffset { get { return get("_MainTex/offset", Vector2.zero); } }
	}

	public static class Shader {
		static readonly Dictionary<string, float> globals = new Dictionary<string, float>();

		public static void SetGlobalFloat(string propertyName, float value) { globals[propertyName] = value; }
	}

	public class Renderer : Component {
		Material[] shared = new Material[0];

		public bool enabled { get; set; } = true;

		// The mesh's vertex bounds scaled by lossyScale and moved to the position; without a mesh, zero size at the position.
		public Bounds bounds {
			get {
				var filter = GetComponent<MeshFilter>();
				Vector3 scale = transform.lossyScale, position = transform.position;
				if (filter == null || filter.sharedMesh == null) return new Bounds(position, Vector3.zero);
				Bounds local = filter.sharedMesh.bounds;
				Vector3 size = Vector3.Scale(local.size, scale);
				return new Bounds(position + Vector3.Scale(local.center, scale), new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z)));
			}
		}

		public Material sharedMaterial {
			get { return shared.Length > 0 ? shared[0] : null; }
			set {
				if (shared.Length == 0) shared = new Material[1];
				shared[0] = value;
			}
		}

		// Reading material(s) gives this renderer its own copies of the shared ones.
		public Material material { get { return own(0); } set { sharedMaterial = value; } }
		public Material[] materials {
			get { return shared.Select((m, i) => own(i)).ToArray(); }
			set { shared = value.ToArray(); }
		}

		Material own(int index) {
			if (index >= shared.Length || shared[index] == null) return null;
			if (shared[index].owner != this) shared[index] = new Material(shared[index]) { name = shared[index].name + " (Instance)", owner = this };
			return shared[index];
		}

		internal override void copyFrom(Component original, Cloner cloner) {
			var o = (Renderer)original;
			enabled = o.enabled;
			shared = o.shared.ToArray();
		}
	}

	public class MeshRenderer : Renderer { }

	public class Collider : Component {
		public bool enabled { get; set; } = true;

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		internal override void copyFrom(Component original, Cloner cloner) { enabled = ((Collider)original).enabled; }
	}

	public class BoxCollider : Collider {
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		public override Bounds bounds {
			get {
				Vector3 scale = transform.lossyScale, s = Vector3.Scale(size, scale);
				return new Bounds(transform.position + Vector3.Scale(center, scale), new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}

		internal override void copyFrom(Component original, Cloner cloner) {
			base.copyFrom(original, cloner);
			center = ((BoxCollider)original).center;
			size = ((BoxCollider)original).size;
		}
	}

	public class TextMesh : Component {
		public string text { get; set; } = "";

		internal override void copyFrom(Component original, Cloner cloner) { text = ((TextMesh)original).text; }
	}

	public class AudioSource : Behaviour {
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class ParticleSystem : Component {
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	// Orthographic: the view is 2 * orthographicSize high and as wide as the screen's aspect gives, centred on the camera.
	public class Camera : Behaviour {
		internal float orthographicSize = 240;

		public static Camera main {
			get {
				foreach (GameObject go in EngineHost.objects)
					if (go.tag == "MainCamera" && go.activeInHierarchy) {
						var camera = go.GetComponent<Camera>();
						if (camera != null && camera.enabled) return camera;
					}
				return null;
			}
		}

		Vector2 viewSize { get { return new Vector2(2 * orthographicSize * Screen.width / Screen.height, 2 * orthographicSize); } }

		public Vector3 ScreenToWorldPoint(Vector3 position) {
			Vector3 at = transform.position;
			return new Vector3(at.x + (position.x / Screen.width - 0.5f) * viewSize.x, at.y + (position.y / Screen.height - 0.5f) * viewSize.y, at.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 at = transform.position;
			return new Vector3(((position.x - at.x) / viewSize.x + 0.5f) * Screen.width, ((position.y - at.y) / viewSize.y + 0.5f) * Screen.height, position.z - at.z);
		}

		internal override void copyFrom(Component original, Cloner cloner) {
			base.copyFrom(original, cloner);
			orthographicSize = ((Camera)original).orthographicSize;
		}
	}
}
