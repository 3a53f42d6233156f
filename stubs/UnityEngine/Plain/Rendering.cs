// Stand-in for Unity's engine (UnityEngine): textures, sprites, materials, shaders, meshes, renderers, lights,
// Graphics, Gizmos and GL — plain: they keep their values and draw nothing. Texture2D keeps a real pixel array.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, ETC_RGB4 = 34, ETC2_RGBA8 = 47 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7, RGB565 = 4, ARGB4444 = 5 }
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }
	public enum SpriteMeshType { FullRect = 0, Tight = 1 }
	public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }
	public enum LightShadows { None = 0, Hard = 1, Soft = 2 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode;
		public int anisoLevel = 1;
		public float mipMapBias;
	}

	public class Texture2D : Texture
	{
		Color32[] _pixels;
		int _w, _h;
		public TextureFormat format { get; private set; }
		/// <summary>
		/// mipmapCount is always 1 and isReadable always true, even when a mipmap chain is
		/// requested or Apply is asked to make the texture unreadable; Unity reports the real mip
		/// count and readability.
		/// </summary>
		public int mipmapCount { get { return 1; } }
		public bool isReadable { get { return true; } }
		public override int width { get { return _w; } set { } }
		public override int height { get { return _h; } set { } }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { Allocate(width, height); this.format = format; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height, format, mipmap) { }

		void Allocate(int w, int h)
		{
			_w = Math.Max(0, w);
			_h = Math.Max(0, h);
			_pixels = new Color32[_w * _h];
		}

		/// <summary>
		/// Each access builds a new 4x4 texture, whereas Unity hands back one shared built-in
		/// texture.
		/// </summary>
		public static Texture2D whiteTexture { get { Texture2D t = new Texture2D(4, 4); t.SetPixels(Fill(16, Color.white)); return t; } }
		public static Texture2D blackTexture { get { Texture2D t = new Texture2D(4, 4); t.SetPixels(Fill(16, Color.black)); return t; } }
		static Color[] Fill(int n, Color c) { Color[] a = new Color[n]; for (int i = 0; i < n; i++) a[i] = c; return a; }

		public Color GetPixel(int x, int y)
		{
			if (_w == 0 || _h == 0) return Color.clear;
			// Out-of-range coordinates are always clamped here, whatever wrapMode says; Unity
			// clamps or repeats by wrap mode, so on a Repeat texture x = -1 reads the last column
			// in Unity but the first here.
			x = Math.Max(0, Math.Min(_w - 1, x));
			y = Math.Max(0, Math.Min(_h - 1, y));
			return _pixels[y * _w + x];
		}
		public Color GetPixelBilinear(float u, float v)
		{
			if (_w == 0 || _h == 0) return Color.clear;
			float fx = u * _w - 0.5f, fy = v * _h - 0.5f;
			int x0 = (int)Math.Floor(fx), y0 = (int)Math.Floor(fy);
			float tx = fx - x0, ty = fy - y0;
			Color a = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), tx);
			Color b = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), tx);
			return Color.Lerp(a, b, ty);
		}
		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= _w || y >= _h) return;
			_pixels[y * _w + x] = color;
		}
		public Color[] GetPixels() { Color[] r = new Color[_pixels.Length]; for (int i = 0; i < r.Length; i++) r[i] = _pixels[i]; return r; }
		public Color[] GetPixels(int miplevel) { return GetPixels(); }
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] r = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					r[j * blockWidth + i] = GetPixel(x + i, y + j);
			return r;
		}
		public Color32[] GetPixels32() { return (Color32[])_pixels.Clone(); }
		public Color32[] GetPixels32(int miplevel) { return GetPixels32(); }
		public void SetPixels(Color[] colors)
		{
			int n = Math.Min(colors.Length, _pixels.Length);
			for (int i = 0; i < n; i++) _pixels[i] = colors[i];
		}
		public void SetPixels(Color[] colors, int miplevel) { SetPixels(colors); }
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					if (j * blockWidth + i < colors.Length) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
		}
		public void SetPixels32(Color32[] colors)
		{
			int n = Math.Min(colors.Length, _pixels.Length);
			Array.Copy(colors, _pixels, n);
		}
		/// <summary>
		/// Apply does nothing, as the pixel array is read directly; in Unity, pixel changes reach
		/// the GPU only after Apply.
		/// </summary>
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
		public bool Resize(int width, int height) { Allocate(width, height); return true; }
		public bool Resize(int width, int height, TextureFormat format, bool hasMipMap) { this.format = format; Allocate(width, height); return true; }
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
		public void Compress(bool highQuality) { }
		/// <summary>No image decoding here: the texture is left as it is; true when there were bytes.</summary>
		public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
		public bool LoadImage(byte[] data, bool markNonReadable) { return LoadImage(data); }
		/// <summary>
		/// The bytes are ignored and the texture is left as it is; Unity fills the texture from
		/// them.
		/// </summary>
		public void LoadRawTextureData(byte[] data) { }
		public byte[] GetRawTextureData()
		{
			// Always four bytes per pixel in r, g, b, a order, whatever format says; Unity lays
			// the data out in the texture's format, e.g. three bytes per pixel for RGB24.
			byte[] b = new byte[_pixels.Length * 4];
			for (int i = 0; i < _pixels.Length; i++) { b[i * 4] = _pixels[i].r; b[i * 4 + 1] = _pixels[i].g; b[i * 4 + 2] = _pixels[i].b; b[i * 4 + 3] = _pixels[i].a; }
			return b;
		}
		/// <summary>A real (uncompressed, stored-deflate) RGBA PNG of the pixels.</summary>
		public byte[] EncodeToPNG() { return PngWriter.Encode(_w, _h, _pixels); }
		public byte[] EncodeToJPG() { return EncodeToPNG(); }
		public byte[] EncodeToJPG(int quality) { return EncodeToPNG(); }
	}

	static class PngWriter
	{
		static uint[] s_Crc;
		static uint Crc(byte[] data, int start, int len)
		{
			if (s_Crc == null)
			{
				uint[] t = new uint[256];
				for (uint n = 0; n < 256; n++) { uint c = n; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1; t[n] = c; }
				s_Crc = t;
			}
			uint crc = 0xFFFFFFFFu;
			for (int i = start; i < start + len; i++) crc = s_Crc[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
			return crc ^ 0xFFFFFFFFu;
		}
		static void Be32(List<byte> o, uint v) { o.Add((byte)(v >> 24)); o.Add((byte)(v >> 16)); o.Add((byte)(v >> 8)); o.Add((byte)v); }
		static void Chunk(List<byte> o, string type, byte[] data)
		{
			Be32(o, (uint)data.Length);
			byte[] body = new byte[4 + data.Length];
			for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
			Array.Copy(data, 0, body, 4, data.Length);
			o.AddRange(body);
			Be32(o, Crc(body, 0, body.Length));
		}
		public static byte[] Encode(int w, int h, Color32[] px)
		{
			List<byte> o = new List<byte> { 137, 80, 78, 71, 13, 10, 26, 10 };
			List<byte> ihdr = new List<byte>();
			Be32(ihdr, (uint)w); Be32(ihdr, (uint)h);
			ihdr.AddRange(new byte[] { 8, 6, 0, 0, 0 });
			Chunk(o, "IHDR", ihdr.ToArray());
			// Raw scanlines, top row first (Unity's row 0 is the bottom), filter byte 0.
			byte[] raw = new byte[(w * 4 + 1) * h];
			int p = 0;
			for (int y = h - 1; y >= 0; y--)
			{
				raw[p++] = 0;
				for (int x = 0; x < w; x++) { Color32 c = px[y * w + x]; raw[p++] = c.r; raw[p++] = c.g; raw[p++] = c.b; raw[p++] = c.a; }
			}
			// zlib stream with stored (uncompressed) blocks.
			List<byte> z = new List<byte> { 0x78, 0x01 };
			int pos = 0;
			do
			{
				int len = Math.Min(65535, raw.Length - pos);
				z.Add((byte)(pos + len >= raw.Length ? 1 : 0));
				z.Add((byte)len); z.Add((byte)(len >> 8)); z.Add((byte)~len); z.Add((byte)(~len >> 8));
				for (int i = 0; i < len; i++) z.Add(raw[pos + i]);
				pos += len;
			} while (pos < raw.Length);
			uint s1 = 1, s2 = 0;
			foreach (byte b in raw) { s1 = (s1 + b) % 65521; s2 = (s2 + s1) % 65521; }
			Be32(z, (s2 << 16) | s1);
			Chunk(o, "IDAT", z.ToArray());
			Chunk(o, "IEND", new byte[0]);
			return o.ToArray();
		}
	}

	public class RenderTexture : Texture
	{
		public int depth;
		public RenderTextureFormat format;
		public static RenderTexture active;
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { this.format = format; }
		public bool Create() { return true; }
		public void Release() { }
		/// <summary>
		/// Each call makes a new texture and ReleaseTemporary does nothing; Unity reuses pooled
		/// textures.
		/// </summary>
		public static RenderTexture GetTemporary(int width, int height) { return new RenderTexture(width, height, 0); }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return new RenderTexture(width, height, depthBuffer); }
		public static void ReleaseTemporary(RenderTexture temp) { }
	}

	public class Cubemap : Texture { }

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Rect textureRect { get { return rect; } }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; }
		public Vector4 border { get; private set; }
		/// <summary>
		/// Centered at the origin whatever the pivot; in Unity the box shifts with the pivot.
		/// Example: a 200x100 rect at 100 pixels per unit gives a 2x1x0 box here.
		/// </summary>
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f)); } }

		public Sprite() { pixelsPerUnit = 100f; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight, new Vector4()); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, new Vector4()); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude) { return Create(texture, rect, pivot, pixelsPerUnit, extrude, SpriteMeshType.Tight, new Vector4()); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) { return Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, new Vector4()); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
		{
			Sprite s = new Sprite();
			s.texture = texture;
			s.rect = rect;
			s.pivot = pivot;
			s.pixelsPerUnit = pixelsPerUnit;
			s.border = border;
			if (texture != null) s.name = texture.name;
			return s;
		}
	}

	public class Shader : Object
	{
		public int maximumLOD;
		public bool isSupported { get { return true; } }
		/// <summary>A shader of that name (every name is known here).</summary>
		public static Shader Find(string name) { Shader s = new Shader(); s.name = name ?? ""; return s; }
		public static int PropertyToID(string name) { return Animator.StringToHash(name); }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
		readonly Dictionary<string, int> _ints = new Dictionary<string, int>();
		readonly Dictionary<string, Vector4> _vectors = new Dictionary<string, Vector4>();
		public Shader shader;
		public int renderQueue = 2000;
		public Vector2 mainTextureOffset;
		public Vector2 mainTextureScale = Vector2.one;
		public string[] shaderKeywords = new string[0];

		public Material(Shader shader) { this.shader = shader; if (shader != null) name = shader.name; }
		public Material(Material source)
		{
			if (source == null) return;
			shader = source.shader;
			name = source.name;
			renderQueue = source.renderQueue;
			mainTextureOffset = source.mainTextureOffset;
			mainTextureScale = source.mainTextureScale;
			foreach (KeyValuePair<string, Color> kv in source._colors) _colors[kv.Key] = kv.Value;
			foreach (KeyValuePair<string, Texture> kv in source._textures) _textures[kv.Key] = kv.Value;
			foreach (KeyValuePair<string, float> kv in source._floats) _floats[kv.Key] = kv.Value;
			foreach (KeyValuePair<string, int> kv in source._ints) _ints[kv.Key] = kv.Value;
			foreach (KeyValuePair<string, Vector4> kv in source._vectors) _vectors[kv.Key] = kv.Value;
		}
		public Material() : this(Shader.Find("Standard")) { }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		/// <summary>
		/// True only for names set through this material, whereas Unity checks the shader's
		/// declared properties, so a fresh material answers false for _Color here.
		/// </summary>
		public bool HasProperty(string name) { return _colors.ContainsKey(name) || _textures.ContainsKey(name) || _floats.ContainsKey(name) || _ints.ContainsKey(name) || _vectors.ContainsKey(name); }
		public void SetColor(string name, Color value) { _colors[name] = value; }
		public Color GetColor(string name) { Color c; return _colors.TryGetValue(name, out c) ? c : Color.white; }
		public void SetTexture(string name, Texture value) { _textures[name] = value; }
		public Texture GetTexture(string name) { Texture t; return _textures.TryGetValue(name, out t) ? t : null; }
		public void SetFloat(string name, float value) { _floats[name] = value; }
		public float GetFloat(string name) { float f; return _floats.TryGetValue(name, out f) ? f : 0f; }
		public void SetInt(string name, int value) { _ints[name] = value; }
		public int GetInt(string name) { int i; return _ints.TryGetValue(name, out i) ? i : 0; }
		public void SetVector(string name, Vector4 value) { _vectors[name] = value; }
		public Vector4 GetVector(string name) { Vector4 v; return _vectors.TryGetValue(name, out v) ? v : new Vector4(); }
		/// <summary>
		/// Only _MainTex keeps an offset or scale; other names are dropped, while Unity keeps one
		/// per texture property.
		/// </summary>
		public void SetTextureOffset(string name, Vector2 value) { if (name == "_MainTex") mainTextureOffset = value; }
		public void SetTextureScale(string name, Vector2 value) { if (name == "_MainTex") mainTextureScale = value; }
		/// <summary>
		/// Keywords are not recorded and shaderKeywords stays as it was; Unity adds or removes
		/// them.
		/// </summary>
		public void EnableKeyword(string keyword) { }
		public void DisableKeyword(string keyword) { }
	}

	public class Mesh : Object
	{
		/// <summary>
		/// These public fields hand back the same array, so editing an element changes the mesh;
		/// Unity's properties return copies that must be assigned back.
		/// </summary>
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Vector2[] uv = new Vector2[0];
		public Vector3[] normals = new Vector3[0];
		public Color[] colors = new Color[0];
		public Color32[] colors32 = new Color32[0];
		public Bounds bounds;
		public int vertexCount { get { return vertices.Length; } }
		public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; normals = new Vector3[0]; colors = new Color[0]; }
		/// <summary>
		/// RecalculateNormals leaves normals unchanged; Unity computes them from the triangles.
		/// </summary>
		public void RecalculateNormals() { }
		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { bounds = new Bounds(); return; }
			Bounds b = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices) b.Encapsulate(v);
			bounds = b;
		}
		public void MarkDynamic() { }
		public void SetVertices(List<Vector3> inVertices) { vertices = inVertices.ToArray(); }
		public void SetTriangles(int[] tris, int submesh) { triangles = tris; }
		public void SetTriangles(List<int> tris, int submesh) { triangles = tris.ToArray(); }
		public void SetUVs(int channel, List<Vector2> uvs) { if (channel == 0) uv = uvs.ToArray(); }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
		/// <summary>
		/// mesh and sharedMesh are one object here; in Unity, reading mesh gives the filter its own
		/// copy.
		/// </summary>
		public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
	}

	/// <summary>A renderer keeps its materials. Prefab art is not written, so a renderer starts with a few blank
	/// materials (the game reaches for materials[0] and [1] of its models).</summary>
	public class Renderer : Component
	{
		const int BlankMaterialCount = 4;
		Material[] _materials;
		public bool enabled = true;
		public int sortingOrder;
		public int sortingLayerID;
		public string sortingLayerName = "Default";
		public bool receiveShadows = true;
		/// <summary>
		/// True whenever enabled; Unity's isVisible means some camera sees the renderer.
		/// </summary>
		public bool isVisible { get { return enabled; } }
		// The world box of the mesh that the object's MeshFilter holds (its rotation left out); else a point.
		public Bounds bounds
		{
			get
			{
				MeshFilter filter = go != null ? (MeshFilter)go.GetComponentNoAdd(typeof(MeshFilter)) : null;
				if (filter == null || filter.mesh == null) return new Bounds(transform.position, Vector3.zero);
				Bounds b = filter.mesh.bounds;
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.TransformPoint(b.center), new Vector3(Mathf.Abs(b.size.x * s.x), Mathf.Abs(b.size.y * s.y), Mathf.Abs(b.size.z * s.z)));
			}
		}

		Material[] Mats()
		{
			if (_materials == null)
			{
				_materials = new Material[BlankMaterialCount];
				for (int i = 0; i < BlankMaterialCount; i++) _materials[i] = new Material(Shader.Find("Standard"));
			}
			return _materials;
		}
		public Material material
		{
			get { Material[] m = Mats(); return m.Length > 0 ? m[0] : null; }
			set { Material[] m = Mats(); if (m.Length > 0) m[0] = value; else _materials = new[] { value }; }
		}
		/// <summary>
		/// material and sharedMaterial are the same object here; Unity's material getter gives the
		/// renderer its own copy, so changes made through material here affect anything sharing
		/// that Material instance.
		/// </summary>
		public Material sharedMaterial { get { return material; } set { material = value; } }
		public Material[] materials { get { return Mats(); } set { _materials = value ?? new Material[0]; } }
		public Material[] sharedMaterials { get { return Mats(); } set { materials = value; } }
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		public Transform rootBone;
		public Transform[] bones = new Transform[0];
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX;
		public bool flipY;
	}

	public class TrailRenderer : Renderer
	{
		public float time = 5f;
		public float startWidth = 1f;
		public float endWidth = 1f;
		public Color startColor = Color.white;
		public Color endColor = Color.white;
		public float minVertexDistance = 0.1f;
		public bool autodestruct;
		public bool emitting = true;
		public void Clear() { }
	}

	public class LineRenderer : Renderer
	{
		Vector3[] _positions = new Vector3[0];
		public float startWidth = 1f;
		public float endWidth = 1f;
		public Color startColor = Color.white;
		public Color endColor = Color.white;
		public bool useWorldSpace = true;
		public int positionCount { get { return _positions.Length; } set { Array.Resize(ref _positions, Math.Max(0, value)); } }
		public int numPositions { get { return positionCount; } set { positionCount = value; } }
		public void SetVertexCount(int count) { positionCount = count; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
		public void SetPosition(int index, Vector3 position) { if (index >= 0 && index < _positions.Length) _positions[index] = position; }
		public Vector3 GetPosition(int index) { return index >= 0 && index < _positions.Length ? _positions[index] : Vector3.zero; }
		public void SetPositions(Vector3[] positions) { _positions = (Vector3[])positions.Clone(); }
	}

	public enum TextAlignment { Left = 0, Center = 1, Right = 2 }

	/// <summary>3D text: keeps its text and settings.</summary>
	public class TextMesh : Component
	{
		public string text = "";
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public float characterSize = 1f;
		public float lineSpacing = 1f;
		public float offsetZ;
		public float tabSize = 4f;
		public bool richText = true;
		public TextAnchor anchor;
		public TextAlignment alignment;
		public Color color = Color.white;
	}

	public class Light : Behaviour
	{
		public LightType type = LightType.Directional;
		public Color color = Color.white;
		public float intensity = 1f;
		public float range = 10f;
		public float spotAngle = 30f;
		public LightShadows shadows;
		public float shadowStrength = 1f;
		public int cullingMask = -1;
	}

	public static class Graphics
	{
		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer) { }
		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer, Camera camera) { }
		public static void DrawTexture(Rect screenRect, Texture texture) { }
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}

	public static class Gizmos
	{
		public static Color color = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawRay(Ray r) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawIcon(Vector3 center, string name) { }
	}

	public static class GL
	{
		public const int LINES = 1;
		public const int TRIANGLES = 4;
		public const int QUADS = 7;
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadOrtho() { }
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Color(Color c) { }
		public static void Vertex(Vector3 v) { }
		public static void Vertex3(float x, float y, float z) { }
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
	}
}
