// Stand-in for the Unity engine's WWW and WWWForm. A request to a host that a stand-in server has registered in
// WWW.Servers (this machine) is answered by it after a frame; any other host fails like an unreachable one.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine {
	public class WWWForm {
		internal Dictionary<string, object> fields = new Dictionary<string, object>();
		public void AddField(string fieldName, string value) { fields[fieldName] = value; }
		public void AddField(string fieldName, int i) { fields[fieldName] = i.ToString(); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) { fields[fieldName] = contents; }
	}

	public class WWW : IDisposable {
		/// <summary>The servers on this machine, by host name: each answers a path and the posted fields (null for a GET) with a body.</summary>
		public static Dictionary<string, Func<string, Dictionary<string, object>, byte[]>> Servers = new Dictionary<string, Func<string, Dictionary<string, object>, byte[]>>();

		readonly int readyFrame;
		public string url { get; private set; }
		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }
		public bool isDone { get { return Time.frameCount >= readyFrame; } }
		public Texture2D texture { get { return new Texture2D(8, 8) { name = url }; } }

		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form) {
			this.url = url;
			readyFrame = Time.frameCount + 1;
			Uri uri;
			Func<string, Dictionary<string, object>, byte[]> server;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || !Servers.TryGetValue(uri.Host, out server)) {
				error = "Could not resolve host: " + (uri == null ? url : uri.Host);
				return;
			}
			try {
				bytes = server(uri.AbsolutePath, form == null ? null : form.fields);
				if (bytes == null) error = "404 Not Found";
			} catch (Exception e) {
				error = "500 Internal Server Error";
				Debug.LogException(e);
			}
		}
		public void Dispose() { }
	}
}
