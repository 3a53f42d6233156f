// Stand-in for Unity's engine (UnityEngine): WWW and WWWForm. No network is ever used: a request is finished on
// the next frame by WWW.apiHandler (the host plugs in the game server stand-in), which gets the address and the
// form fields and answers the reply text; a null answer or no handler gives blank content. "file://" addresses
// read the local file. Reading text, bytes, texture or error before then finishes the request at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal readonly Dictionary<string, string> fields = new Dictionary<string, string>();
		readonly Dictionary<string, string> _headers = new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };

		public void AddField(string fieldName, string value) { fields[fieldName] = value ?? ""; }
		/// <summary>
		/// The encoding is ignored, unlike Unity, which encodes the value with it.
		/// </summary>
		public void AddField(string fieldName, string value, Encoding e) { AddField(fieldName, value); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		/// <summary>
		/// Stored as a Base64 text field in a URL-encoded form, unlike Unity, which sends the raw
		/// bytes as multipart form data.
		/// </summary>
		public void AddBinaryData(string fieldName, byte[] contents) { AddField(fieldName, Convert.ToBase64String(contents ?? new byte[0])); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) { AddBinaryData(fieldName, contents); }

		public Dictionary<string, string> headers { get { return _headers; } }

		public byte[] data
		{
			get
			{
				List<string> parts = new List<string>();
				foreach (KeyValuePair<string, string> f in fields) parts.Add(WWW.EscapeURL(f.Key) + "=" + WWW.EscapeURL(f.Value));
				return Encoding.UTF8.GetBytes(string.Join("&", parts));
			}
		}
	}

	public sealed class WWW : CustomYieldInstruction, IDisposable
	{
		/// <summary>Answers a request: (url, form fields) → reply text, or null for blank content.</summary>
		public static Func<string, Dictionary<string, string>, string> apiHandler;

		readonly string _url;
		readonly Dictionary<string, string> form;
		internal readonly int startFrame;
		bool done;
		byte[] _bytes = new byte[0];
		string _error;
		AssetBundle bundle;
		Texture2D tex;

		public WWW(string url) : this(url, (Dictionary<string, string>)null) { }

		public WWW(string url, WWWForm form) : this(url, form == null ? null : new Dictionary<string, string>(form.fields)) { }

		public WWW(string url, byte[] postData) : this(url, ParseForm(postData)) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, ParseForm(postData)) { }

		WWW(string url, Dictionary<string, string> fields)
		{
			_url = url ?? "";
			form = fields;
			startFrame = Time.frameCount;
			EngineHost.pendingRequests.Add(this);
		}

		static Dictionary<string, string> ParseForm(byte[] postData)
		{
			Dictionary<string, string> d = new Dictionary<string, string>();
			if (postData == null) return d;
			foreach (string pair in Encoding.UTF8.GetString(postData).Split('&'))
			{
				if (pair.Length == 0) continue;
				int i = pair.IndexOf('=');
				if (i < 0) d[UnEscapeURL(pair)] = "";
				else d[UnEscapeURL(pair.Substring(0, i))] = UnEscapeURL(pair.Substring(i + 1));
			}
			return d;
		}

		internal void Complete()
		{
			if (done) return;
			done = true;
			EngineHost.pendingRequests.Remove(this);
			if (_url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				string path = _url.Substring("file://".Length);
				if (File.Exists(path)) _bytes = File.ReadAllBytes(path);
				else _error = "Couldn't open file " + path;
				return;
			}
			string reply = null;
			if (apiHandler != null)
			{
				try { reply = apiHandler(_url, form ?? new Dictionary<string, string>()); }
				catch (Exception e) { EngineHost.Report(e); _error = "500 Internal Server Error"; }
			}
			if (reply != null) _bytes = Encoding.UTF8.GetBytes(reply);
		}

		public override bool keepWaiting { get { return !done; } }
		public bool isDone { get { return done; } }
		public float progress { get { return done ? 1f : 0f; } }
		public float uploadProgress { get { return done ? 1f : 0f; } }
		public string url { get { return _url; } }
		public string error { get { Complete(); return _error; } }
		public byte[] bytes { get { Complete(); return _bytes; } }
		public string text { get { Complete(); return Encoding.UTF8.GetString(_bytes); } }
		public int size { get { Complete(); return _bytes.Length; } }
		public int bytesDownloaded { get { return size; } }
		/// <summary>
		/// Always empty here, unlike Unity, which gives the reply's headers.
		/// </summary>
		public Dictionary<string, string> responseHeaders { get { return new Dictionary<string, string>(); } }

		public Texture2D texture
		{
			get
			{
				Complete();
				// A blank 2x2 texture, unlike Unity, which decodes the downloaded image.
				if (tex == null) tex = new Texture2D(2, 2);
				return tex;
			}
		}

		public Texture2D textureNonReadable { get { return texture; } }

		/// <summary>
		/// Leaves the texture unchanged, unlike Unity, which loads the downloaded image into it.
		/// </summary>
		public void LoadImageIntoTexture(Texture2D texture) { Complete(); }

		public AssetBundle assetBundle
		{
			get
			{
				Complete();
				if (bundle == null) bundle = new AssetBundle { name = Path.GetFileNameWithoutExtension(_url.Split('?')[0]) };
				return bundle;
			}
		}

		public void Dispose() { }

		/// <summary>
		/// Ignores version and crc and caches nothing, unlike Unity.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url); }

		/// <summary>
		/// Spaces become "%20" here, unlike Unity, which writes them as "+".
		/// </summary>
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? ""); }
		public static string EscapeURL(string s, Encoding e) { return EscapeURL(s); }
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString((s ?? "").Replace('+', ' ')); }
		public static string UnEscapeURL(string s, Encoding e) { return UnEscapeURL(s); }
	}
}
