// Stand-in of the engine (Unity 4): cameras (orthographic, with the screen conversions), renderers,
// materials, shaders and their globals, textures, meshes and particle systems. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5, depth;
		public int cullingMask = -1;

		public static Camera main
		{
			get
			{
				return Engine.LiveObjects().Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
					.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
			}
		}

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>
		/// Every camera is treated as orthographic here, whatever the orthographic flag says; in
		/// Unity a perspective camera projects through its field of view.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3((l.x / (orthographicSize * aspect) + 1) * 0.5f * Screen.width, (l.y / orthographicSize + 1) * 0.5f * Screen.height, l.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 s = WorldToScreenPoint(p);
			return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			Vector3 l = new Vector3((s.x / Screen.width * 2 - 1) * orthographicSize * aspect, (s.y / Screen.height * 2 - 1) * orthographicSize, s.z);
			return transform.position + transform.rotation * l;
		}


	}

	public class Shader : Object
	{
		static readonly List<string> ids = new List<string>();
		internal static readonly Dictionary<int, object> globals = new Dictionary<int, object>();
		/// <summary>
		/// Any name gives a new shader here; Unity returns null for a name it has no shader for.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
		public static int PropertyToID(string name) { if (!ids.Contains(name)) ids.Add(name); return ids.IndexOf(name); }
		public static void SetGlobalColor(int id, Color c) { globals[id] = c; }
		public static void SetGlobalFloat(int id, float f) { globals[id] = f; }
		/// <summary>For the host: the global colour as last set.</summary>
		public static Color GetGlobalColor(string name) { object v; return globals.TryGetValue(PropertyToID(name), out v) ? (Color)v : Color.clear; }
	}

	public class Texture : Object
	{
		public int width = 1, height = 1;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset, mainTextureScale = Vector2.one;
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; mainTextureOffset = source.mainTextureOffset; mainTextureScale = source.mainTextureScale; name = source.name; }
		Material() { }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;

		/// <summary>Reading it gives this renderer its own copy of the shared material, as the engine does.</summary>
		public Material material
		{
			get
			{
				if (sharedMaterial != null && !ownMaterial) { sharedMaterial = new Material(sharedMaterial); ownMaterial = true; }
				return sharedMaterial;
			}
			set { sharedMaterial = value; ownMaterial = true; }
		}
		[NonSerialized] bool ownMaterial;

		internal virtual Mesh LocalMesh() { MeshFilter f = GetComponent<MeshFilter>(); return f != null ? f.sharedMesh : null; }

		/// <summary>World box of the mesh's vertices, or of a unit quad without a mesh.</summary>
		public Bounds bounds
		{
			get
			{
				Mesh m = LocalMesh();
				Bounds local = m != null && m.vertexCount > 0 ? m.bounds : new Bounds(Vector3.zero, new Vector3(1, 1, 0));
				Vector3 mn = local.min, mx = local.max;
				Bounds b = new Bounds(transform.TransformPoint(mn), Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(transform.TransformPoint(new Vector3((i & 1) == 0 ? mn.x : mx.x, (i & 2) == 0 ? mn.y : mx.y, (i & 4) == 0 ? mn.z : mx.z)));
				return b;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		internal override Mesh LocalMesh() { return sharedMesh; }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		/// <summary>Reading it gives this filter its own copy of the shared mesh, as the engine does.</summary>
		public Mesh mesh
		{
			get
			{
				if (sharedMesh != null && !ownMesh) { sharedMesh = (Mesh)Object.Instantiate(sharedMesh); ownMesh = true; }
				return sharedMesh;
			}
			set { sharedMesh = value; ownMesh = true; }
		}
		[NonSerialized] bool ownMesh;
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Color[] colors = new Color[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
		public int blendShapeCount;
		public int vertexCount { get { return vertices.Length; } }
		public Bounds bounds
		{
			get
			{
				if (vertices.Length == 0) return new Bounds();
				Bounds b = new Bounds(vertices[0], Vector3.zero);
				foreach (Vector3 v in vertices) b.Encapsulate(v);
				return b;
			}
		}
		public void Clear() { vertices = new Vector3[0]; colors = new Color[0]; uv = new Vector2[0]; triangles = new int[0]; }

		public void CombineMeshes(CombineInstance[] parts)
		{
			List<Vector3> v = new List<Vector3>();
			List<Color> c = new List<Color>();
			List<Vector2> u = new List<Vector2>();
			List<int> t = new List<int>();
			foreach (CombineInstance p in parts)
			{
				if (p.mesh == null) continue;
				int start = v.Count;
				foreach (Vector3 x in p.mesh.vertices) v.Add(p.transform.MultiplyPoint(x));
				c.AddRange(p.mesh.colors);
				u.AddRange(p.mesh.uv);
				foreach (int i in p.mesh.triangles) t.Add(start + i);
			}
			vertices = v.ToArray();
			colors = c.ToArray();
			uv = u.ToArray();
			triangles = t.ToArray();
		}
	}

	public class ParticleSystem : Component
	{
		public float duration = 1, emissionRate = 10;
		public bool loop = true, playOnAwake = true;
		public Color startColor = Color.white;
		[NonSerialized] float startedAt = -1, pausedAt = -1;
		[NonSerialized] int emitted;

		public bool isPlaying { get { return startedAt >= 0 && pausedAt < 0 && (loop || Engine.time < startedAt + duration); } }
		public float time { get { return startedAt < 0 ? 0 : (pausedAt >= 0 ? pausedAt : Engine.time) - startedAt; } }

		public void Play() { if (pausedAt >= 0) { startedAt += Engine.time - pausedAt; pausedAt = -1; } else if (!isPlaying) startedAt = Engine.time; }
		public void Play(bool withChildren) { Play(); if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) if (p != this) p.Play(); }
		public void Stop() { startedAt = -1; pausedAt = -1; }
		/// <summary>
		/// withChildren is ignored, so child systems keep playing; in Unity, true stops them too.
		/// </summary>
		public void Stop(bool withChildren) { Stop(); }
		public void Pause() { if (isPlaying) pausedAt = Engine.time; }
		public void Clear() { emitted = 0; }
		public void Emit(int count) { emitted += count; }

		internal override void EngineEnable() { if (playOnAwake && startedAt < 0) Play(); }
	}
}
