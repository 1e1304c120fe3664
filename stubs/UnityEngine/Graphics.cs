// Plain stand-in for the Unity engine (not the engine itself): cameras with their projection,
// and plain holders for renderers, materials, shaders, textures, meshes and GUI textures. Nothing
// is rendered.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public Color backgroundColor = Color.black;

		// The enabled camera tagged "MainCamera".
		public static Camera main {
			get {
				foreach (GameObject go in EngineHost.Live ()) {
					Camera c = go.active && go.tag == "MainCamera" ? go.GetComponent<Camera> () : null;
					if (c && c.enabled) {
						return c;
					}
				}
				return null;
			}
		}

		public static Camera mainCamera {
			get { return main; }
		}

		// The camera that is rendering; nothing renders here.
		public static Camera current {
			get { return null; }
		}

		public float aspect {
			get { return (float)Screen.width / Screen.height; }
		}

		private Vector2 HalfSize (float distance)
		{
			float h = distance * Mathf.Tan (fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2 (h * aspect, h);
		}

		public Vector3 WorldToScreenPoint (Vector3 position)
		{
			Vector3 v = Quaternion.Inverse (transform.rotation) * (position - transform.position);
			Vector2 half = HalfSize (v.z);
			return new Vector3 ((v.x / half.x + 1f) * 0.5f * Screen.width, (v.y / half.y + 1f) * 0.5f * Screen.height, v.z);
		}

		public Vector3 ScreenToWorldPoint (Vector3 position)
		{
			Vector2 half = HalfSize (position.z);
			Vector3 v = new Vector3 ((position.x / Screen.width * 2f - 1f) * half.x, (position.y / Screen.height * 2f - 1f) * half.y, position.z);
			return transform.position + transform.rotation * v;
		}

		public Ray ScreenPointToRay (Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint (new Vector3 (position.x, position.y, nearClipPlane));
			return new Ray (near, near - transform.position);
		}

		public Ray ViewportPointToRay (Vector3 position)
		{
			return ScreenPointToRay (new Vector3 (position.x * Screen.width, position.y * Screen.height, 0));
		}
	}

	public class Renderer : Component
	{
		private Material shared;
		private bool instanced;

		public bool enabled = true;

		public Material sharedMaterial {
			get { return shared; }
			set {
				shared = value;
				instanced = false;
			}
		}

		// The renderer's own copy, made on first use, as the engine does.
		public Material material {
			get {
				if (!instanced) {
					shared = shared != null ? new Material (shared) : new Material ((Shader)null);
					instanced = true;
				}
				return shared;
			}
			set { sharedMaterial = value; }
		}

		internal override void Cloned ()
		{
			instanced = false;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Material : Object
	{
		private Dictionary<string, object> properties = new Dictionary<string, object> ();

		public Shader shader;

		public Material (Shader shader)
		{
			this.shader = shader;
		}

		public Material (Material source)
		{
			shader = source.shader;
			name = source.name;
			properties = new Dictionary<string, object> (source.properties);
		}

		private T Get<T> (string property, T defaultValue)
		{
			object value;
			return properties.TryGetValue (property, out value) ? (T)value : defaultValue;
		}

		public Color color {
			get { return GetColor ("_Color"); }
			set { SetColor ("_Color", value); }
		}

		public Color GetColor (string property) { return Get (property, Color.white); }
		public void SetColor (string property, Color value) { properties [property] = value; }
		public void SetTexture (string property, Texture value) { properties [property] = value; }
		public Vector2 GetTextureOffset (string property) { return Get (property + "_ST_offset", Vector2.zero); }
		public void SetTextureOffset (string property, Vector2 value) { properties [property + "_ST_offset"] = value; }
		public void SetTextureScale (string property, Vector2 value) { properties [property + "_ST_scale"] = value; }
	}

	public class Shader : Object
	{
		// No shaders ship with the stand-in: a blank one of that name.
		public static Shader Find (string name)
		{
			// Never null here, unlike Unity, which gives null for a shader name it cannot find.
			return new Shader { name = name };
		}
	}

	public class Texture : Object
	{
		public virtual int width { get { return 0; } }
		public virtual int height { get { return 0; } }
	}

	public class Texture2D : Texture
	{
		private int w, h;
		private Color[] pixels;

		public Texture2D () : this (0, 0)
		{
		}

		public Texture2D (int width, int height)
		{
			w = width;
			h = height;
			pixels = new Color[width * height];
		}

		public override int width { get { return w; } }
		public override int height { get { return h; } }

		public void SetPixel (int x, int y, Color color)
		{
			pixels [y * w + x] = color;
		}

		/// <summary>
		/// An empty body in this stub: Unity uploads the pixels set so far to the graphics card,
		/// but here they stay only in the pixels array.
		/// </summary>
		public void Apply ()
		{
		}
	}

	public class Mesh : Object
	{
		public Bounds bounds;
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;

		/// <summary>
		/// Gives the shared mesh itself in this stub, unlike Unity, which makes and keeps a copy
		/// for this filter on first access; so edits made through it here also change sharedMesh
		/// and every other filter that uses it.
		/// </summary>
		public Mesh mesh {
			get { return sharedMesh; }
			set { sharedMesh = value; }
		}
	}

	public class LineRenderer : Renderer
	{
		private Vector3[] positions = new Vector3[0];
		public float startWidth;
		public float endWidth;

		public void SetVertexCount (int count)
		{
			System.Array.Resize (ref positions, count);
		}

		public void SetPosition (int index, Vector3 position)
		{
			positions [index] = position;
		}

		public void SetWidth (float start, float end)
		{
			startWidth = start;
			endWidth = end;
		}
	}

	public class GUITexture : Behaviour
	{
		public Texture texture;
		public Color color = new Color (0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
	}
}
