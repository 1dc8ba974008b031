// Stand-in for the Unity engine's low-level networking (UNET NetworkTransport) and the legacy Network class.
// NetworkTransport sends real UDP datagrams on this machine's loopback, so two host processes can share a table:
// a datagram is a kind byte (connect, accept, data, disconnect), a connection id (the sender's own on connect and
// accept, the receiver's afterwards), then the payload. A host shut down tells its peers it is gone, as they would
// find by its silence.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace UnityEngine.Networking {
	public enum QosType { Reliable, Unreliable, ReliableSequenced }
	public enum NetworkEventType { DataEvent, ConnectEvent, DisconnectEvent, Nothing, BroadcastEvent }
	public enum NetworkError { Ok, WrongHost, WrongConnection, WrongChannel, NoResources, BadMessage, Timeout, MessageToLong, WrongOperation }

	public class ConnectionConfig {
		int channels;
		/// <summary>
		/// The QosType is ignored and every channel is plain UDP. A message on a Reliable or
		/// ReliableSequenced channel may therefore be lost or reordered here, where Unity resends
		/// and orders it.
		/// </summary>
		public byte AddChannel(QosType type) { return (byte)channels++; }
	}

	public class HostTopology {
		/// <summary>
		/// maxDefaultConnections is ignored, so a host accepts any number of connections, where
		/// Unity refuses those beyond the limit.
		/// </summary>
		public HostTopology(ConnectionConfig config, int maxDefaultConnections) { }
	}

	public static class NetworkTransport {
		const byte Connect_ = 0, Accept = 1, Data = 2, Disconnect_ = 3;
		class Host { public UdpClient socket; public Dictionary<int, IPEndPoint> peers = new Dictionary<int, IPEndPoint>(); public Dictionary<int, int> remoteIds = new Dictionary<int, int>(); }
		static List<Host> hosts = new List<Host>();
		static int nextConnection = 1;

		public static void Init() { }
		public static void Shutdown() {
			foreach (Host h in hosts) if (h != null) {
				foreach (KeyValuePair<int, int> r in h.remoteIds) if (h.peers.ContainsKey(r.Key)) SendRaw(h, h.peers[r.Key], Disconnect_, r.Value, null, 0);
				h.socket.Close();
			}
			hosts.Clear();
		}

		public static int AddHost(HostTopology topology, int port) {
			try {
				hosts.Add(new Host { socket = new UdpClient(new IPEndPoint(IPAddress.Loopback, port)) });
				return hosts.Count - 1;
			} catch (SocketException e) {
				Debug.LogError("NetworkTransport.AddHost: " + e.Message);
				return -1;
			}
		}

		static void SendRaw(Host h, IPEndPoint to, byte kind, int connectionId, byte[] payload, int size) {
			byte[] d = new byte[5 + size];
			d[0] = kind;
			BitConverter.GetBytes(connectionId).CopyTo(d, 1);
			if (size > 0) Array.Copy(payload, 0, d, 5, size);
			h.socket.Send(d, d.Length, to);
		}

		public static int Connect(int hostId, string address, int port, int exceptionConnectionId, out byte error) {
			error = (byte)NetworkError.WrongHost;
			if (hostId < 0 || hostId >= hosts.Count) return 0;
			Host h = hosts[hostId];
			int id = nextConnection++;
			h.peers[id] = new IPEndPoint(IPAddress.Parse(address), port);
			SendRaw(h, h.peers[id], Connect_, id, null, 0);
			error = (byte)NetworkError.Ok;
			return id;
		}

		public static bool Send(int hostId, int connectionId, int channelId, byte[] buffer, int size, out byte error) {
			IPEndPoint to;
			if (hostId < 0 || hostId >= hosts.Count || !hosts[hostId].peers.TryGetValue(connectionId, out to) || !hosts[hostId].remoteIds.ContainsKey(connectionId)) { error = (byte)NetworkError.WrongConnection; return false; }
			SendRaw(hosts[hostId], to, Data, hosts[hostId].remoteIds[connectionId], buffer, size);
			error = (byte)NetworkError.Ok;
			return true;
		}

		public static bool Disconnect(int hostId, int connectionId, out byte error) {
			IPEndPoint to;
			error = (byte)NetworkError.Ok;
			if (hostId < 0 || hostId >= hosts.Count || !hosts[hostId].peers.TryGetValue(connectionId, out to)) { error = (byte)NetworkError.WrongConnection; return false; }
			if (hosts[hostId].remoteIds.ContainsKey(connectionId)) SendRaw(hosts[hostId], to, Disconnect_, hosts[hostId].remoteIds[connectionId], null, 0);
			hosts[hostId].peers.Remove(connectionId);
			return true;
		}

		/// <summary>Hands on the next event of any host: a connection made or lost, or a datagram's payload.</summary>
		public static NetworkEventType Receive(out int hostId, out int connectionId, out int channelId, byte[] buffer, int bufferSize, out int receivedSize, out byte error) {
			hostId = connectionId = channelId = receivedSize = 0;
			error = (byte)NetworkError.Ok;
			for (int i = 0; i < hosts.Count; i++) {
				Host h = hosts[i];
				while (h.socket.Available > 0) {
					IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
					byte[] d;
					try { d = h.socket.Receive(ref from); } catch (SocketException) { continue; }
					if (d.Length < 5) continue;
					int theirs = BitConverter.ToInt32(d, 1);
					hostId = i;
					if (d[0] == Connect_) {
						connectionId = nextConnection++;
						h.peers[connectionId] = from;
						h.remoteIds[connectionId] = theirs;
						SendRaw(h, from, Accept, connectionId, BitConverter.GetBytes(theirs), 4);
						return NetworkEventType.ConnectEvent;
					}
					if (d[0] == Accept) {
						connectionId = BitConverter.ToInt32(d, 5);
						h.remoteIds[connectionId] = theirs;
						return NetworkEventType.ConnectEvent;
					}
					IPEndPoint known;
					if (!h.peers.TryGetValue(theirs, out known) || !known.Equals(from)) continue;
					connectionId = theirs;
					// A peer that stops without Shutdown or Disconnect never causes a
					// DisconnectEvent here, where Unity reports one once the connection times out.
					if (d[0] == Disconnect_) { h.peers.Remove(connectionId); return NetworkEventType.DisconnectEvent; }
					receivedSize = Math.Min(d.Length - 5, bufferSize);
					if (d.Length - 5 > bufferSize) error = (byte)NetworkError.MessageToLong;
					Array.Copy(d, 5, buffer, 0, receivedSize);
					return NetworkEventType.DataEvent;
				}
			}
			return NetworkEventType.Nothing;
		}
	}
}

namespace UnityEngine {
	public enum NetworkPeerType { Disconnected, Server, Client, Connecting }

	/// <summary>The legacy networking: never connected here.</summary>
	public static class Network {
		public static NetworkPeerType peerType { get { return NetworkPeerType.Disconnected; } }
		public static void Disconnect() { }
	}
}
