// Stand-in for the Photon core library: the hashtable, message and peer types that the scripts and the
// LoadBalancing stand-in use. Messages travel in-process, so there is no wire format.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ExitGames.Client.Photon {
	public enum DebugLevel : byte { ERROR = 1, WARNING = 2, INFO = 3, ALL = 5 }

	public enum ConnectionProtocol : byte { Udp = 0, Tcp = 1 }

	public interface IPhotonPeerListener { }

	public class PhotonPeer {
		/// <summary>
		/// The listener and protocol are ignored and the peer does nothing; Photon's PhotonPeer
		/// connects and calls its listener back.
		/// </summary>
		public PhotonPeer(IPhotonPeerListener listener, ConnectionProtocol protocol) { }
	}

	/// <summary>A missing key reads as null.</summary>
	public class Hashtable : Dictionary<object, object> {
		public new object this[object key] {
			get { object v; TryGetValue(key, out v); return v; }
			set { base[key] = value; }
		}

		public override string ToString() { return Show(this); }

		internal static string Show(object o) {
			IDictionary d = o as IDictionary;
			if (d != null) {
				List<string> items = new List<string>();
				foreach (DictionaryEntry e in d) items.Add(Show(e.Key) + "=" + Show(e.Value));
				return "{" + string.Join(", ", items) + "}";
			}
			Array a = o as Array;
			if (a != null) return "[" + string.Join(",", a.Cast<object>().Select(Show)) + "]";
			return o == null ? "null" : o.ToString();
		}
	}

	public class OperationResponse {
		public byte OperationCode;
		public short ReturnCode;
		public string DebugMessage;
		public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();

		public object this[byte key] {
			get { object v; Parameters.TryGetValue(key, out v); return v; }
		}

		public string ToStringFull() {
			return string.Format("OperationResponse {0}: ReturnCode: {1} ({2}). Parameters: {3}", OperationCode, ReturnCode, DebugMessage, Hashtable.Show(Parameters));
		}

		/// <summary>The short form, without the parameters.</summary>
		public override string ToString() {
			return string.Format("OperationResponse {0}: ReturnCode: {1}.", OperationCode, ReturnCode);
		}
	}

	public class EventData {
		public byte Code;
		public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();

		public object this[byte key] {
			get { object v; Parameters.TryGetValue(key, out v); return v; }
		}

		public override string ToString() { return "Event " + Code + ": " + Hashtable.Show(Parameters); }
	}
}
