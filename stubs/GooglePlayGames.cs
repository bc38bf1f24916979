// Stand-in for the online game service (Google Play Games): sign-in, leaderboards and real-time rooms.
// Sign-in always succeeds when interactive; silent sign-in succeeds only after one earlier sign-in in
// this run. A quick game joins two copies of the program on this machine over loopback TCP
// (127.0.0.1 only): the first to search listens, the second connects, and they swap participant ids.
// Settings (environment variables):
//   ROOM_PORT  TCP port of the room on 127.0.0.1 (default 47700)
//   ROOM_WAIT  seconds to wait for a second copy before OnRoomConnected(false) (default 20)
// Every listener call is handed to UnityEngine.Engine.Post, so it runs on the game's frame loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames.BasicApi.Multiplayer {
    public class Participant {
        public string ParticipantId { get; }
        public Participant(string participantId) => ParticipantId = participantId;
        public override string ToString() => ParticipantId;
    }

    public interface RealTimeMultiplayerListener {
        void OnRoomSetupProgress(float percent);
        void OnRoomConnected(bool success);
        void OnLeftRoom();
        void OnParticipantLeft(Participant participant);
        void OnPeersConnected(string[] participantIds);
        void OnPeersDisconnected(string[] participantIds);
        void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data);
    }
}

namespace GooglePlayGames {
    public class PlayGamesLocalUser {
        public bool authenticated { get; internal set; }

        // Interactive sign-in.
        public void Authenticate(Action<bool> callback) {
            PlayGamesPlatform.Instance.Authenticate(callback, false);
        }
    }

    public class PlayGamesPlatform {
        private static PlayGamesPlatform instance;
        private static bool signedInBefore;

        public static PlayGamesPlatform Instance => instance ??= new PlayGamesPlatform();

        public PlayGamesLocalUser localUser { get; } = new PlayGamesLocalUser();
        public RealTimeMultiplayerClient RealTime { get; } = new RealTimeMultiplayerClient();

        public static void Activate() => _ = Instance;

        public void Authenticate(Action<bool> callback, bool silent) {
            bool ok = !silent || signedInBefore;
            if (ok) {
                signedInBefore = true;
                localUser.authenticated = true;
            }
            callback?.Invoke(ok);
        }

        public void SignOut() => localUser.authenticated = false;

        public void ShowLeaderboardUI(string id) {
            UnityEngine.Engine.Log("leaderboard shown: " + id);
        }
    }

    public class RealTimeMultiplayerClient {
        // Frame: kind byte, 4-byte little-endian length, payload.
        private const byte Hello = (byte)'H', Reliable = (byte)'R', Unreliable = (byte)'U', Bye = (byte)'B';

        // One quick game: its search, then its connection.
        private class Room {
            public RealTimeMultiplayerListener listener;
            public Participant self, peer;
            public List<Participant> participants = new List<Participant>();
            public TcpClient client;
            public Stream stream;
            public bool connected, closed;
        }

        private readonly object gate = new object();
        private Room room;
        private RealTimeMultiplayerListener lastListener;
        private Participant lastSelf;

        // Every message given to SendMessageToAll, in order, whether or not a room was connected.
        public List<byte[]> sent = new List<byte[]>();

        private static int Setting(string name, int fallback) {
            string v = Environment.GetEnvironmentVariable(name);
            return int.TryParse(v, out int n) && n > 0 ? n : fallback;
        }

        public void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener) {
            var r = new Room { listener = listener };
            r.self = new Participant("p" + Environment.ProcessId + "-" + Random.Shared.Next(100000, 999999));
            lock (gate) {
                if (room != null) {
                    UnityEngine.Engine.Log("quick game ignored: already in a room or searching");
                    return;
                }
                room = r;
                lastListener = listener;
                lastSelf = r.self;
            }
            new Thread(() => Run(r)) { IsBackground = true }.Start();
        }

        public List<Participant> GetConnectedParticipants() {
            lock (gate) {
                return room != null && room.connected ? new List<Participant>(room.participants) : new List<Participant>();
            }
        }

        // This copy's id in the current or most recent quick game (null before the first).
        public Participant GetSelf() {
            lock (gate) {
                return lastSelf;
            }
        }

        public void SendMessageToAll(bool reliable, byte[] data) {
            Room r;
            lock (gate) {
                sent.Add(data);
                r = room != null && room.connected ? room : null;
            }
            if (r != null) {
                Write(r, reliable ? Reliable : Unreliable, data);
            }
        }

        public void LeaveRoom() {
            Room r;
            RealTimeMultiplayerListener l;
            lock (gate) {
                (r, room, l) = (room, null, lastListener);
                if (r != null) {
                    r.closed = true;
                }
            }
            if (r != null && r.connected) {
                Write(r, Bye, null);
            }
            r?.client?.Close();
            if (l != null) {
                UnityEngine.Engine.Post(() => l.OnLeftRoom());
            }
        }

        private static byte[] Frame(byte kind, byte[] data) {
            data = data ?? new byte[0];
            var frame = new byte[5 + data.Length];
            frame[0] = kind;
            BitConverter.TryWriteBytes(new Span<byte>(frame, 1, 4), data.Length);
            Buffer.BlockCopy(data, 0, frame, 5, data.Length);
            return frame;
        }

        private static void Write(Room r, byte kind, byte[] data) {
            byte[] frame = Frame(kind, data);
            try {
                lock (r) {
                    r.stream.Write(frame, 0, frame.Length);
                }
            } catch (Exception) {
                // The reader sees the broken connection and reports it.
            }
        }

        private static byte[] Read(Stream s, out byte kind) {
            var head = new byte[5];
            s.ReadExactly(head, 0, 5);
            kind = head[0];
            int n = BitConverter.ToInt32(head, 1);
            if (n < 0 || n > (1 << 20)) {
                throw new IOException("bad frame");
            }
            var data = new byte[n];
            s.ReadExactly(data, 0, n);
            return data;
        }

        private bool Current(Room r) {
            lock (gate) {
                return room == r && !r.closed;
            }
        }

        // Ends room r from the background thread; true if it was still the current room.
        private bool Take(Room r) {
            lock (gate) {
                bool mine = room == r && !r.closed;
                r.closed = true;
                if (mine) {
                    room = null;
                }
                return mine;
            }
        }

        // Background thread: find the peer (listen or connect), shake hands, then read frames.
        private void Run(Room r) {
            int port = Setting("ROOM_PORT", 47700);
            DateTime deadline = DateTime.UtcNow.AddSeconds(Setting("ROOM_WAIT", 20));
            while (Current(r) && DateTime.UtcNow < deadline && r.client == null) {
                TcpListener server = new TcpListener(IPAddress.Loopback, port);
                try {
                    server.Start(1);
                } catch (SocketException) {
                    server = null;
                }
                if (server != null) {
                    // First to search: wait for the second copy.
                    while (Current(r) && DateTime.UtcNow < deadline && !server.Pending()) {
                        Thread.Sleep(50);
                    }
                    TcpClient c = Current(r) && server.Pending() ? server.AcceptTcpClient() : null;
                    server.Stop();
                    if (c != null && !Handshake(r, c, true, port)) {
                        c.Close();
                    }
                } else {
                    // Port taken: join the copy that listens there.
                    var c = new TcpClient();
                    if (!Handshake(r, c, false, port)) {
                        c.Close();
                        Thread.Sleep(200);
                    }
                }
            }
            RealTimeMultiplayerListener l = r.listener;
            if (r.client == null) {
                if (Take(r)) {
                    UnityEngine.Engine.Post(() => l.OnRoomConnected(false));
                }
                return;
            }
            string[] peerIds = { r.peer.ParticipantId };
            UnityEngine.Engine.Post(() => l.OnPeersConnected(peerIds));
            UnityEngine.Engine.Post(() => l.OnRoomConnected(true));
            try {
                while (true) {
                    byte[] data = Read(r.stream, out byte kind);
                    if (kind == Bye) {
                        break;
                    }
                    if (kind == Reliable || kind == Unreliable) {
                        bool reliable = kind == Reliable;
                        string sender = r.peer.ParticipantId;
                        UnityEngine.Engine.Post(() => l.OnRealTimeMessageReceived(reliable, sender, data));
                    }
                }
            } catch (Exception) {
                // Closed by the peer or by our own LeaveRoom.
            }
            bool peerLeft = Take(r);
            r.client.Close();
            if (peerLeft) {
                UnityEngine.Engine.Post(() => l.OnPeersDisconnected(peerIds));
            }
        }

        // Connects (if not the host) and swaps ids; the listening copy comes first in the participant list.
        private bool Handshake(Room r, TcpClient c, bool host, int port) {
            try {
                if (!host) {
                    c.Connect(IPAddress.Loopback, port);
                }
                c.NoDelay = true;
                c.ReceiveTimeout = 5000;
                var s = c.GetStream();
                s.Write(Frame(Hello, System.Text.Encoding.UTF8.GetBytes(r.self.ParticipantId)));
                byte[] theirs = Read(s, out byte kind);
                if (kind != Hello) {
                    return false;
                }
                c.ReceiveTimeout = 0;
                var peer = new Participant(System.Text.Encoding.UTF8.GetString(theirs));
                lock (gate) {
                    if (room != r || r.closed) {
                        return false;
                    }
                    (r.peer, r.client, r.stream, r.connected) = (peer, c, s, true);
                    r.participants.Add(host ? r.self : peer);
                    r.participants.Add(host ? peer : r.self);
                }
                return true;
            } catch (Exception) {
                return false;
            }
        }
    }
}
