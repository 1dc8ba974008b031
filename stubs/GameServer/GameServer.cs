// Stand-in for the game server (master server, game server and its table plug-in), run in the same process by
// the host or a test: logins, lobbies, public tables whose empty seats hold seat-fillers (a private table waits for
// the players who join it by name), the deal, relayed moves and scores by cards left, and the online achievements
// that the game's own checks (AchievementManager) find, once an account. It checks only whose turn it is; the rules
// stay with the clients.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;

public class GameServer {
	const short GameDoesNotExist = 32758, GameFull = 32765, GameIdAlreadyExists = 32766, InvalidAuthentication = 32767, NotAllowed = -3;

	/// <summary>The host names of a master address that reach the server.</summary>
	public static readonly List<string> Hosts = new List<string> { "localhost", "127.0.0.1" };
	/// <summary>Client pumps (SendOutgoingCommands) a seat-filler waits before each move; 0 moves at once.</summary>
	public static int FillerDelay = 3;
	public static Random Rng = new Random();
	public static GameServer Current { get; private set; }

	public readonly AccountStore Accounts = new AccountStore();
	readonly AchievementManager achievements = new AchievementManager();
	readonly List<Session> sessions = new List<Session>();
	readonly List<Table> tables = new List<Table>();
	int tableCount;

	/// <summary>Starts a fresh server, without accounts or tables, that also answers to host.</summary>
	public static void Start(string host = null) {
		Stop();
		if (host != null && !Hosts.Contains(host.ToLowerInvariant())) Hosts.Add(host.ToLowerInvariant());
		Current = new GameServer();
		WebEndpoints.Register(Current);
	}

	/// <summary>Drops the server; its clients get disconnected.</summary>
	public static void Stop() {
		if (Current != null) foreach (Session s in Current.sessions) { s.closed = true; s.inbox.Enqueue(LoadBalancingPeer.Closed); }
		Current = null;
	}

	/// <summary>Null when no running server serves the address's host.</summary>
	public static Session Connect(string address, Queue<object> inbox) {
		// Only the host part of the address is matched, so any port reaches the same server.
		// Replies go into the given inbox instead of over a socket. In Photon, by contrast, the
		// master server and each game server listen at their own address and port.
		if (Current == null || !Hosts.Contains(address.Split(':')[0].ToLowerInvariant())) return null;
		Session s = new Session { server = Current, address = address, inbox = inbox };
		Current.sessions.Add(s);
		return s;
	}

	public class Session {
		internal GameServer server;
		internal string address, lobby;
		internal Queue<object> inbox;
		internal Account account;
		internal Actor actor;
		internal bool onGameServer, closed;

		public void Receive(byte code, Dictionary<byte, object> p) { if (!closed) server.Receive(this, code, p); }
		public void Service() { if (!closed) server.Service(); }
		public void Close() { if (!closed) server.Close(this); }
		internal void Send(object message) { if (!closed) inbox.Enqueue(message); }
	}

	internal class Table {
		public string Name, Lobby;
		public bool Visible, Private, Running;
		public readonly Actor[] Seats = new Actor[4];
		public readonly List<Actor> Actors = new List<Actor>();
		public int NextNr = 1, Turn, LastWinner = -1, Passes, Wait;
		public int[] ToBeat;
		public int Humans { get { return Actors.Count(a => a.Account != null); } }
	}

	// Account null: a seat-filler. Session null: a seat-filler, or a player away from a running hand.
	internal class Actor {
		public int Nr, Seat, Total;
		public Table Table;
		public Account Account;
		public Session Session;
		public Hashtable Props = new Hashtable();
		public List<int> Hand = new List<int>();
		public bool Ready;
	}

	static Dictionary<byte, object> P(params object[] kv) {
		Dictionary<byte, object> p = new Dictionary<byte, object>();
		for (int i = 0; i < kv.Length; i += 2) p[(byte)kv[i]] = kv[i + 1];
		return p;
	}

	static object Get(Dictionary<byte, object> p, byte key) {
		object v;
		p.TryGetValue(key, out v);
		return v;
	}

	static void Respond(Session s, byte code, short rc = 0, string message = null, Dictionary<byte, object> p = null) {
		s.Send(new OperationResponse { OperationCode = code, ReturnCode = rc, DebugMessage = message, Parameters = p ?? P() });
	}

	void Receive(Session s, byte code, Dictionary<byte, object> p) {
		if (code == OperationCode.Authenticate) { Authenticate(s, p); return; }
		if (s.account == null) { Respond(s, code, NotAllowed, "Not logged in"); return; }
		Actor me = s.actor;
		switch (code) {
		case OperationCode.JoinLobby:
			s.lobby = (string)Get(p, ParameterCode.LobbyName) ?? "";
			Respond(s, code);
			s.Send(new EventData { Code = EventCode.GameList, Parameters = P(ParameterCode.GameList, List(tables.Where(t => t.Lobby == s.lobby), false)) });
			break;
		case OperationCode.LeaveLobby:
			s.lobby = null;
			Respond(s, code);
			break;
		case OperationCode.CreateGame:
		case OperationCode.JoinGame:
			EnterTable(s, code, p);
			break;
		// The IsInactive flag of the request is ignored, so the player always leaves for good.
		// Photon can instead keep such an actor inactive for the room's player time-to-live.
		case OperationCode.Leave:
			if (me != null) Remove(me);
			s.onGameServer = false;
			Respond(s, code);
			break;
		// The ActorNr and expected-value parameters are ignored, so every update, room properties
		// included, is stored on the sender and relayed to the others. Photon sets room properties
		// when no actor number is given, and refuses a change whose expected values do not match.
		case OperationCode.SetProperties:
			if (me != null) {
				Hashtable h = (Hashtable)p[ParameterCode.Properties];
				foreach (var kv in h) me.Props[kv.Key] = kv.Value;
				Event(me.Table, EventCode.PropertiesChanged, P(ParameterCode.TargetActorNr, me.Nr, ParameterCode.Properties, h), me);
			}
			Respond(s, code);
			break;
		case OperationCode.RaiseEvent:
			RaiseEvent(s, me, (byte)p[ParameterCode.Code], Get(p, ParameterCode.Data), Get(p, ParameterCode.ReceiverGroup));
			break;
		default:
			Respond(s, code, NotAllowed, "Unknown operation");
			break;
		}
	}

	void Authenticate(Session s, Dictionary<byte, object> p) {
		string token = (string)Get(p, ParameterCode.Secret);
		// A token is accepted only on the session that logged in to get it. Photon instead takes
		// the token on a new connection to the game server; here that second connection never
		// happens, since one session serves both roles.
		if (token != null) {
			bool known = s.account != null && s.account.Token == token;
			Respond(s, OperationCode.Authenticate, known ? (short)0 : InvalidAuthentication, known ? null : "Invalid token");
			return;
		}
		Dictionary<string, string> q = new Dictionary<string, string>();
		foreach (string pair in ((string)Get(p, ParameterCode.ClientAuthenticationParams) ?? "").Split('&')) {
			string[] kv = pair.Split('=');
			if (kv.Length == 2) q[Uri.UnescapeDataString(kv[0])] = Uri.UnescapeDataString(kv[1]);
		}
		string type, fb, device, email, password;
		q.TryGetValue("logintype", out type);
		q.TryGetValue("authToken", out fb);
		q.TryGetValue("deviceid", out device);
		q.TryGetValue("email", out email);
		q.TryGetValue("password", out password);
		Account a = null;
		string error = "Unknown login";
		if (Convert.ToInt32(Get(p, ParameterCode.ClientAuthenticationType)) == (int)CustomAuthenticationType.Facebook) {
			if (fb != null) a = Accounts.FbAccount(fb);
		} else if (device != null && type == "2") {
			a = Accounts.Guest(device);
		} else if (email != null) {
			a = Accounts.ByEmail(email);
			error = a == null ? "Unknown e-mail" : "Wrong password";
			if (a != null && !string.Equals(a.Md5, password, StringComparison.OrdinalIgnoreCase)) a = null;
		}
		if (a == null) { Respond(s, OperationCode.Authenticate, InvalidAuthentication, error); return; }
		s.account = a;
		a.Token = Guid.NewGuid().ToString("N");
		Table away = tables.Find(t => t.Actors.Exists(x => x.Account == a && x.Session == null));
		Respond(s, OperationCode.Authenticate, 0, null, P(ParameterCode.Secret, a.Token, ParameterCode.UserId, a.Uid, ParameterCode.NickName, a.Alias,
			ParameterCode.Data, new Dictionary<string, object> {
				{ "activated", a.Activated }, { "points", a.Points }, { "score", a.Score }, { "played", a.Played }, { "gameswon", a.GamesWon },
				{ "playedsince30", a.PlayedSince30 }, { "activestreak", a.ActiveStreak }, { "winstreak", a.WinStreak }, { "isfb", a.FbToken != null },
				{ "gameTable", away == null ? "" : away.Name }, { "JWTToken", a.Token }, { "anonymous", a.DeviceId != null },
				{ "image", a.FbToken != null ? "http://" + s.address.Split(':')[0] + "/upload/headshots/" + a.Uid + "/image.png" : (object)a.HasImage },
				{ "iteminventory", a.Items.Select(i => (object)i).ToArray() } }));
	}

	static Hashtable List(IEnumerable<Table> list, bool removed) {
		Hashtable h = new Hashtable();
		// Every listed table reports itself open with four places, and counts only accounts as
		// players, seat-fillers left out. Photon lists a room's own IsOpen and MaxPlayers values
		// and its actual player count.
		foreach (Table t in list) if (t.Visible) h[t.Name] = new Hashtable { { GamePropertyKey.MaxPlayers, (byte)4 }, { GamePropertyKey.IsOpen, true },
			{ GamePropertyKey.PlayerCount, (byte)t.Humans }, { GamePropertyKey.Removed, removed } };
		return h;
	}

	void Listed(Table t, bool removed = false) {
		foreach (Session s in sessions) if (t.Visible && s.lobby == t.Lobby) s.Send(new EventData { Code = EventCode.GameListUpdate, Parameters = P(ParameterCode.GameList, List(new[] { t }, removed)) });
	}

	// The master checks the request and names the table; the same request on the game server seats the player.
	void EnterTable(Session s, byte code, Dictionary<byte, object> p) {
		string name = (string)Get(p, ParameterCode.RoomName);
		if (code == OperationCode.CreateGame && name == null) name = s.account.Alias + "-" + ++tableCount;
		Table t = tables.Find(x => x.Name == name);
		Actor mine = t == null ? null : t.Actors.Find(a => a.Account == s.account && a.Session == null);
		short rc = 0;
		if (code == OperationCode.CreateGame && t != null) rc = GameIdAlreadyExists;
		else if (code == OperationCode.JoinGame && (t == null || mine == null && Equals(Get(p, ParameterCode.JoinMode), (byte)JoinMode.RejoinOnly))) rc = GameDoesNotExist;
		else if (t != null && mine == null && t.Humans == 4) rc = GameFull;
		if (rc != 0 || !s.onGameServer) {
			s.onGameServer = rc == 0;
			Respond(s, code, rc, rc == GameIdAlreadyExists ? "A table of that name exists" : rc == GameDoesNotExist ? "No such table" : rc == GameFull ? "The table is full" : null,
				rc == 0 ? P(ParameterCode.Address, s.address, ParameterCode.RoomName, name) : null);
			return;
		}
		string lobby = s.lobby;
		s.lobby = null;
		Hashtable props = (Hashtable)Get(p, ParameterCode.PlayerProperties) ?? new Hashtable();
		if (mine != null) {
			foreach (var kv in props) mine.Props[kv.Key] = kv.Value;
			mine.Session = s;
			s.actor = mine;
			Respond(s, code, 0, null, Joined(t, mine));
			Event(t, EventCode.Join, JoinEvent(mine));
			return;
		}
		if (t == null) {
			Hashtable gp = (Hashtable)Get(p, ParameterCode.GameProperties) ?? new Hashtable();
			t = new Table { Name = name, Lobby = (string)Get(p, ParameterCode.LobbyName) ?? lobby ?? "", Visible = !false.Equals(gp[GamePropertyKey.IsVisible]), Private = true.Equals(gp["private"]) };
			tables.Add(t);
			if (!t.Private) for (int i = 1; i < 4; i++) Occupy(t, i, Filler(t), new List<int>());
		}
		int seat = Array.FindIndex(t.Seats, a => a == null || a.Account == null);
		Actor old = t.Seats[seat];
		if (old != null) Vacate(old);
		Actor me = new Actor { Nr = t.NextNr++, Table = t, Account = s.account, Session = s, Total = t.Private ? 0 : s.account.Score };
		foreach (var kv in props) me.Props[kv.Key] = kv.Value;
		s.actor = me;
		Occupy(t, seat, me, old == null ? new List<int>() : old.Hand);
		Respond(s, code, 0, null, Joined(t, me));
		Announce(me);
		Listed(t);
	}

	static Dictionary<byte, object> Joined(Table t, Actor me) {
		Hashtable actors = new Hashtable();
		foreach (Actor a in t.Actors) actors[a.Nr] = a.Props;
		Hashtable room = new Hashtable { { GamePropertyKey.IsOpen, true }, { GamePropertyKey.IsVisible, t.Visible }, { GamePropertyKey.MaxPlayers, (byte)4 },
			{ "private", t.Private }, { "midgame", t.Running } };
		for (int i = 0; i < 4; i++) room["player" + (i + 1)] = t.Seats[i] == null ? -1 : t.Seats[i].Nr;
		Dictionary<byte, object> r = P(ParameterCode.ActorNr, me.Nr, ParameterCode.ActorList, t.Actors.Select(a => a.Nr).ToArray(), ParameterCode.GameProperties, room,
			ParameterCode.PlayerProperties, actors, (byte)Big2Enum.Big2ResponseParams.JoinTableName, t.Name);
		if (t.Running) r[(byte)Big2Enum.Big2ResponseParams.RejoinGameState] = new Hashtable { { "lastWinner", t.LastWinner }, { "turn", t.Turn },
			{ "hand", me.Hand.ToArray() }, { "inGame", true }, { "scores", t.Seats.Select(a => a.Total).ToArray() },
			{ "cardsLeft", t.Seats.Select(a => a.Hand.Count).ToArray() }, { "consecutivePass", t.Passes }, { "moveToBeat", t.ToBeat } };
		return r;
	}

	static Dictionary<byte, object> JoinEvent(Actor a) {
		return P(ParameterCode.ActorNr, a.Nr, ParameterCode.PlayerProperties, a.Props, ParameterCode.ActorList, a.Table.Actors.Select(x => x.Nr).ToArray());
	}

	static Actor Filler(Table t) {
		Actor f = new Actor { Nr = t.NextNr++, Table = t, Ready = true };
		f.Props = new Hashtable { { (byte)255, "Bot " + f.Nr }, { "uid", "bot" + f.Nr }, { "score", 0 }, { "played", 0 }, { "currentStreak", 0 },
			{ "image", null }, { "loginType", 0 }, { "itemsInventory", new int[0] } };
		return f;
	}

	static void Occupy(Table t, int seat, Actor a, List<int> hand) {
		a.Seat = seat;
		a.Hand = hand;
		t.Seats[seat] = a;
		t.Actors.Add(a);
	}

	// To the connected players at the table, but one.
	static void Event(Table t, byte code, Dictionary<byte, object> p, Actor except = null) {
		foreach (Actor a in t.Actors) if (a.Session != null && a != except) a.Session.Send(new EventData { Code = code, Parameters = p });
	}

	static void SeatEvent(Table t, int seat, int nr, Actor except) {
		Event(t, EventCode.PropertiesChanged, P(ParameterCode.TargetActorNr, 0, ParameterCode.Properties, new Hashtable { { "player" + (seat + 1), nr } }), except);
	}

	// Between hands a seat change starts the table afresh, as the clients do: the holder of card 0 leads and everyone gets ready again.
	static void Vacate(Actor a) {
		Table t = a.Table;
		t.Actors.Remove(a);
		t.Seats[a.Seat] = null;
		if (a.Session != null) a.Session.actor = null;
		Event(t, EventCode.Leave, P(ParameterCode.ActorNr, a.Nr));
		SeatEvent(t, a.Seat, -1, null);
		if (t.Running) return;
		t.LastWinner = -1;
		foreach (Actor b in t.Actors) b.Ready = b.Account == null;
	}

	static void Announce(Actor a) {
		Event(a.Table, EventCode.Join, JoinEvent(a));
		SeatEvent(a.Table, a.Seat, a.Nr, a);
	}

	// A player leaves for good: a seat-filler takes the seat (and the cards; between hands a private table's seat stays
	// empty), or the table closes with its last player.
	void Remove(Actor a) {
		Table t = a.Table;
		Vacate(a);
		if (t.Humans == 0) { tables.Remove(t); Listed(t, true); return; }
		if (t.Private && !t.Running) return;
		Actor f = Filler(t);
		Occupy(t, a.Seat, f, a.Hand);
		Announce(f);
		if (!t.Running) Ready(f, new int[0]);
		Listed(t);
	}

	void Close(Session s) {
		s.closed = true;
		sessions.Remove(s);
		Actor a = s.actor;
		if (a == null) return;
		if (!a.Table.Running) { Remove(a); return; }
		a.Session = null;
		Event(a.Table, EventCode.Leave, P(ParameterCode.ActorNr, a.Nr, ParameterCode.IsInactive, true));
	}

	void RaiseEvent(Session s, Actor me, byte code, object data, object receivers) {
		if (me == null) { Respond(s, OperationCode.RaiseEvent, NotAllowed, "Not at a table"); return; }
		Table t = me.Table;
		Dictionary<byte, object> d = data as Dictionary<byte, object> ?? P();
		if (code == (byte)Big2Enum.Big2CustomEventCodes.NextGameEvent) {
			if (!t.Running && !me.Ready) Ready(me, Get(d, Big2PhotonParameterKey.PregameItems) as int[] ?? new int[0]);
		} else if (code == (byte)Big2Enum.Big2CustomEventCodes.SendMoveEvent) {
			if (t.Running && t.Turn == me.Seat) Move(me, Get(d, Big2PhotonParameterKey.cards) as int[] ?? new int[0]);
			else Respond(s, OperationCode.RaiseEvent, NotAllowed, "Not your turn");
		} else {
			// Only ReceiverGroup.All includes the sender; MasterClient and every other group go to
			// the other connected players. TargetActors, event caching and interest groups are
			// ignored, unlike Photon, which routes by each of these.
			Event(t, code, P(ParameterCode.ActorNr, me.Nr, ParameterCode.Data, data), Equals(receivers, (byte)ReceiverGroup.All) ? null : me);
		}
	}

	void Ready(Actor a, int[] items) {
		Table t = a.Table;
		a.Ready = true;
		Event(t, Big2PhotonEventCode.PregameItemsUsed, P(Big2PhotonParameterKey.PositionPregameItemsUsed, a.Seat, Big2PhotonParameterKey.PregameItems, items), a);
		if (t.Seats.All(x => x != null && x.Ready)) Deal(t);
	}

	// The first hand is led by the holder of card 0, later ones by the last winner, as RemoteServerConnector.GotHand reckons.
	static void Deal(Table t) {
		int[] deck = Enumerable.Range(0, 52).OrderBy(c => Rng.Next()).ToArray();
		for (int i = 0; i < 4; i++) {
			Actor a = t.Seats[i];
			a.Ready = false;
			a.Hand = deck.Skip(13 * i).Take(13).OrderBy(c => c).ToList();
			if (a.Hand[0] == 0) t.Turn = i;
			if (a.Session != null) a.Session.Send(new EventData { Code = Big2PhotonEventCode.GotHand, Parameters = P(Big2PhotonParameterKey.hand, a.Hand.Select(c => (object)c).ToArray()) });
		}
		if (t.LastWinner >= 0) t.Turn = t.LastWinner;
		t.Running = true;
		t.Passes = 0;
		t.ToBeat = null;
		t.Wait = FillerDelay;
	}

	void Move(Actor a, int[] cards) {
		Table t = a.Table;
		int[] earned = Earn(a, achievements.checkForMoveAchievement(cards), achievements.checkForBeatMoveAchievement(cards, t.ToBeat));
		foreach (int c in cards) a.Hand.Remove(c);
		if (cards.Length > 0) {
			t.ToBeat = cards;
			t.Passes = 0;
		} else if (++t.Passes == 3) {
			t.ToBeat = null;
			t.Passes = 0;
		}
		t.Turn = (a.Seat + 1) % 4;
		t.Wait = FillerDelay;
		Event(t, Big2PhotonEventCode.MakingMove, P(Big2PhotonParameterKey.position, a.Seat, Big2PhotonParameterKey.cards, cards, Big2PhotonParameterKey.remaining, a.Hand.Count,
			Big2PhotonParameterKey.achievements, earned, Big2PhotonParameterKey.pointMultiplier, 1));
		if (a.Hand.Count == 0) Score(a, cards);
	}

	// The online twins (16 above) of the ids the game's checks gave that the player's account has not earned yet, with their points.
	int[] Earn(Actor a, params int[] ids) {
		if (a.Account == null) return new int[0];
		int[] earned = ids.Where(id => id >= 0).Select(id => id + 16).Except(a.Account.Achievements).ToArray();
		a.Account.Achievements.AddRange(earned);
		a.Account.Points += achievements.totalPointsForAchievements(earned);
		return earned;
	}

	// Each loser pays for the cards left; the winner gets what they pay. Players away from the table leave after the hand.
	void Score(Actor winner, int[] lastMove) {
		Table t = winner.Table;
		int[] scores = new int[4];
		for (int i = 0; i < 4; i++) {
			if (i == winner.Seat) continue;
			scores[i] = -Big2Rules.scoreForCardsLeft(t.Seats[i].Hand.Count);
			scores[winner.Seat] -= scores[i];
		}
		t.Running = false;
		t.LastWinner = winner.Seat;
		foreach (Actor a in t.Seats) {
			a.Total += scores[a.Seat];
			if (a.Account != null && !t.Private) a.Account.Record(scores[a.Seat]);
			if (a.Account != null) continue;
			a.Props["score"] = a.Total;
			a.Props["played"] = (int)a.Props["played"] + 1;
		}
		int[] earned = Earn(winner, winner.Account == null ? -1 : achievements.checkForStreakAchievement(winner.Account.ActiveStreak), achievements.checkForScoreAchievement(scores, winner.Seat));
		Event(t, Big2PhotonEventCode.TableScoreing, P(Big2PhotonParameterKey.score, scores, Big2PhotonParameterKey.cards, lastMove, Big2PhotonParameterKey.achievements, earned,
			Big2PhotonParameterKey.scoreMultiplier, new float[] { 1, 1, 1, 1 }, Big2PhotonParameterKey.scoreInsurances, new float[] { 1, 1, 1, 1 }, Big2PhotonParameterKey.pointMultiplier, 1));
		foreach (Actor a in t.Seats.Where(x => x.Account == null).ToArray()) Ready(a, new int[0]);
		foreach (Actor a in t.Seats.Where(x => x.Account != null && x.Session == null).ToArray()) Remove(a);
	}

	// Seat-fillers, and players away from the table, lead their lowest card on a free lead and pass otherwise.
	void Service() {
		foreach (Table t in tables.ToArray()) {
			while (t.Running && t.Seats[t.Turn].Session == null) {
				if (t.Wait > 0) { t.Wait--; break; }
				Actor a = t.Seats[t.Turn];
				Move(a, t.ToBeat == null ? new[] { a.Hand.Min() } : new int[0]);
			}
		}
	}
}
