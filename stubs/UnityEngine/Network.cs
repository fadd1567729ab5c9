// Stand-in for the Unity engine, which can't be had here: a plain network over TCP on 127.0.0.1 and a host list file in the temp folder.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum NetworkPeerType { Disconnected, Server, Client, Connecting }
    /// <summary>
    /// Unity's NetworkDisconnection also has Disconnected; only LostConnection exists here.
    /// </summary>
    public enum NetworkDisconnection { LostConnection }
    public enum MasterServerEvent { HostListReceived }
    /// <summary>
    /// Only Server and All exist here, while Unity's RPCMode also has Others, OthersBuffered and
    /// AllBuffered.
    /// </summary>
    public enum RPCMode { Server, All }

    [AttributeUsage(AttributeTargets.Method)]
    public class RPC : Attribute { }

    public struct NetworkPlayer
    {
        internal int id;
    }

    public struct NetworkMessageInfo
    {
        public NetworkPlayer sender;
    }

    public class HostData
    {
        public string gameName;
        public int connectedPlayers, playerLimit;
        internal int port;
    }

    public class NetworkView : Behaviour
    {
        // Scene views are numbered in the level's order, so every peer gives them the same id.
        [NonSerialized] internal int viewID, owner = -1;

        public void RPC(string name, RPCMode mode, params object[] args)
        {
            string route = mode == RPCMode.Server ? "S" : "A";
            // Each argument is sent as its ToString() text and reaches the receiving method as a
            // string, unlike Unity, which sends typed values such as int, float, Vector3 and
            // NetworkPlayer.
            Network.Route(Network.self, viewID, name, route, args.Select(a => a.ToString()).ToArray(), null);
        }
        public void RPC(string name, NetworkPlayer target, params object[] args)
        {
            Network.Route(Network.self, viewID, name, "P" + target.id, args.Select(a => a.ToString()).ToArray(), null);
        }
    }

    /// <summary>
    /// Peers exchange tab-separated lines: "hello id", "inst owner path firstView position rotation",
    /// "rpc sender view name route args..." and "pos view position rotation". The server passes on
    /// what is meant for the other clients.
    /// </summary>
    public static class Network
    {
        internal class Peer
        {
            public int id;
            public TcpClient socket;
            public StreamWriter writer;
            public void Send(string line) { try { writer.WriteLine(line); } catch (Exception) { } }
        }

        public static NetworkPeerType peerType;
        public static bool isServer { get { return peerType == NetworkPeerType.Server; } }
        public static bool isClient { get { return peerType == NetworkPeerType.Client; } }
        /// <summary>
        /// Always false in this stub, while Unity reports whether the machine has a public address.
        /// </summary>
        public static bool HavePublicAddress() { return false; }

        internal static int self, port, limit;
        internal static int Connections { get { return peers.Count; } }
        static int nextPeer, nextView;
        static TcpListener listener;
        static readonly List<Peer> peers = new List<Peer>();
        static readonly List<string> instantiated = new List<string>();
        static readonly ConcurrentQueue<Action> inbox = new ConcurrentQueue<Action>();

        public static void InitializeServer(int connections, int listenPort, bool useNat)
        {
            port = listenPort;
            limit = connections + 1;
            listener = new TcpListener(IPAddress.Loopback, listenPort);
            listener.Start();
            peerType = NetworkPeerType.Server;
            self = 0;
            nextPeer = 1;
            TcpListener server = listener;
            new Thread(() =>
            {
                try { while (true) { TcpClient s = server.AcceptTcpClient(); inbox.Enqueue(() => Accept(s)); } }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
            inbox.Enqueue(() => Broadcast("OnServerInitialized"));
        }

        // The server takes no more clients than InitializeServer was given.
        static void Accept(TcpClient socket)
        {
            if (peers.Count >= limit - 1) { socket.Close(); return; }
            Peer peer = Open(socket, nextPeer++);
            peer.Send("hello\t" + peer.id);
            foreach (string line in instantiated) peer.Send(line);
            MasterServer.Write();
        }

        public static void Connect(HostData host)
        {
            peerType = NetworkPeerType.Connecting;
            Task.Run(() =>
            {
                try
                {
                    TcpClient s = new TcpClient();
                    s.Connect(IPAddress.Loopback, host.port);
                    inbox.Enqueue(() => Open(s, 0));
                }
                catch (Exception)
                {
                    inbox.Enqueue(() => { peerType = NetworkPeerType.Disconnected; Broadcast("OnFailedToConnect"); });
                }
            });
        }

        static Peer Open(TcpClient socket, int id)
        {
            Peer peer = new Peer { id = id, socket = socket, writer = new StreamWriter(socket.GetStream()) { AutoFlush = true } };
            peers.Add(peer);
            new Thread(() =>
            {
                try
                {
                    StreamReader reader = new StreamReader(socket.GetStream());
                    string line;
                    while ((line = reader.ReadLine()) != null) { string l = line; inbox.Enqueue(() => Receive(peer, l)); }
                }
                catch (Exception) { }
                inbox.Enqueue(() => Lost(peer));
            }) { IsBackground = true }.Start();
            return peer;
        }

        static void Lost(Peer peer)
        {
            if (!peers.Remove(peer)) return;
            if (isServer) { MasterServer.Write(); return; }
            // Closed before the server said hello: the server refused the connection.
            bool refused = peerType == NetworkPeerType.Connecting;
            peerType = NetworkPeerType.Disconnected;
            if (refused) Broadcast("OnFailedToConnect");
            else Broadcast("OnDisconnectedFromServer", NetworkDisconnection.LostConnection);
        }

        static void Broadcast(string message, params object[] args)
        {
            foreach (GameObject g in Engine.scene.ToList()) Engine.SendToObject(g, message, args);
        }

        /// <summary>Once a frame: what arrived, then the position of this peer's own copies.</summary>
        internal static void Frame()
        {
            Action a;
            while (inbox.TryDequeue(out a)) a();
            MasterServer.Deliver();
            if (peers.Count == 0) return;
            foreach (NetworkView view in Views().Where(v => v.owner == self && v.owner >= 0))
                Send(null, "pos\t" + view.viewID + "\t" + Vec(view.transform.position) + "\t" + Rot(view.transform.rotation));
        }

        static IEnumerable<NetworkView> Views()
        {
            return Engine.scene.Where(g => !g.destroyed).SelectMany(g => g.components.OfType<NetworkView>()).ToList();
        }

        internal static void NumberSceneViews()
        {
            int n = 1;
            foreach (NetworkView v in Views()) v.viewID = n++;
        }

        // To every peer but the one it came from.
        static void Send(Peer from, string line)
        {
            foreach (Peer p in peers.ToList()) if (p != from) p.Send(line);
        }

        static void Receive(Peer from, string line)
        {
            string[] f = line.Split('\t');
            if (f[0] == "hello")
            {
                self = int.Parse(f[1]);
                peerType = NetworkPeerType.Client;
                Broadcast("OnConnectedToServer");
            }
            else if (f[0] == "inst")
            {
                if (isServer) { instantiated.Add(line); Send(from, line); }
                Make(int.Parse(f[1]), f[2], int.Parse(f[3]), ParseVec(f[4]), ParseRot(f[5]));
            }
            else if (f[0] == "rpc") Route(int.Parse(f[1]), int.Parse(f[2]), f[3], f[4], f.Skip(5).Select(Uri.UnescapeDataString).ToArray(), from);
            else if (f[0] == "pos")
            {
                if (isServer) Send(from, line);
                NetworkView view = Views().FirstOrDefault(v => v.viewID == int.Parse(f[1]));
                if (view != null) { view.transform.position = ParseVec(f[2]); view.transform.rotation = ParseRot(f[3]); }
            }
        }

        /// <summary>Runs a remote call here when it is meant for this peer, and sends it on toward the others.</summary>
        internal static void Route(int sender, int viewID, string name, string route, string[] args, Peer from)
        {
            bool toServer = route == "S" || route == "P0";
            bool here = route == "A" || (toServer && isServer) || route == "P" + self;
            string line = "rpc\t" + sender + "\t" + viewID + "\t" + name + "\t" + route + string.Concat(args.Select(a => "\t" + Uri.EscapeDataString(a)));
            if (isClient && from == null && !(toServer && isServer) && route != "P" + self) Send(null, line);
            else if (isServer && !toServer)
                foreach (Peer p in peers.Where(p => p != from && (route[0] != 'P' || route == "P" + p.id))) p.Send(line);
            if (here) Deliver(viewID, name, args, sender);
        }

        // Runs the first [RPC] method of that name on the view's object, as the engine does.
        static void Deliver(int viewID, string name, string[] args, int sender)
        {
            NetworkView view = Views().FirstOrDefault(v => v.viewID == viewID);
            if (view == null) return;
            foreach (MonoBehaviour b in view.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                System.Reflection.MethodInfo m = Engine.Method(b.GetType(), name);
                if (m == null || !m.IsDefined(typeof(RPC), false)) continue;
                object[] call = args.Cast<object>().Concat(new object[] { new NetworkMessageInfo { sender = new NetworkPlayer { id = sender } } })
                    .Take(m.GetParameters().Length).ToArray();
                try { m.Invoke(b, call); }
                catch (System.Reflection.TargetInvocationException e) { Console.WriteLine("Exception in " + name + ": " + e.InnerException); }
                return;
            }
        }

        /// <summary>The copy is made here and on every peer, from the prefab's Resources path.</summary>
        public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
        {
            string path = Resources.PathOf(prefab);
            int first = self * 100000 + ++nextView * 100;
            string line = "inst\t" + self + "\t" + path + "\t" + first + "\t" + Vec(position) + "\t" + Rot(rotation);
            if (isServer) instantiated.Add(line);
            Send(null, line);
            return Make(self, path, first, position, rotation);
        }

        static GameObject Make(int owner, string path, int first, Vector3 position, Quaternion rotation)
        {
            GameObject copy = (GameObject)Object.Instantiate(Resources.Load(path), position, rotation);
            foreach (NetworkView v in copy.GetComponentsInChildren<NetworkView>()) { v.viewID = first++; v.owner = owner; }
            return copy;
        }

        static string Vec(Vector3 v) { return string.Join(",", new[] { v.x, v.y, v.z }.Select(x => x.ToString("R", CultureInfo.InvariantCulture))); }
        static string Rot(Quaternion q) { return string.Join(",", new[] { q.x, q.y, q.z, q.w }.Select(x => x.ToString("R", CultureInfo.InvariantCulture))); }
        static float[] Floats(string s) { return s.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray(); }
        static Vector3 ParseVec(string s) { float[] f = Floats(s); return new Vector3(f[0], f[1], f[2]); }
        static Quaternion ParseRot(string s) { float[] f = Floats(s); return new Quaternion(f[0], f[1], f[2], f[3]); }

        internal static void Reset()
        {
            foreach (Peer p in peers) p.socket.Close();
            peers.Clear();
            if (listener != null) listener.Stop();
            listener = null;
            instantiated.Clear();
            Action a;
            while (inbox.TryDequeue(out a)) { }
            peerType = NetworkPeerType.Disconnected;
            self = nextView = 0;
            MasterServer.Remove();
        }
    }

    /// <summary>The host list: one file a registered server in the temp folder, gone when its process ends.</summary>
    public static class MasterServer
    {
        static readonly string folder = Path.Combine(Path.GetTempPath(), "netgame-hosts");
        static string File { get { return Path.Combine(folder, Environment.ProcessId + ".host"); } }
        static string type, name;
        static HostData[] received;
        static bool pending;

        static MasterServer() { AppDomain.CurrentDomain.ProcessExit += (s, e) => Remove(); }

        public static void RegisterHost(string gameTypeName, string gameName)
        {
            type = gameTypeName;
            name = gameName;
            Write();
        }

        internal static void Write()
        {
            if (type == null) return;
            Directory.CreateDirectory(folder);
            System.IO.File.WriteAllLines(File, new[] { type, name, Network.port.ToString(), (Network.Connections + 1).ToString(), Network.limit.ToString() });
        }

        internal static void Remove()
        {
            type = null;
            try { System.IO.File.Delete(File); } catch (Exception) { }
        }

        /// <summary>
        /// Hosts come only from files that processes on this machine wrote to the temp folder, and
        /// the answer is announced on the next frame, unlike Unity, which asks a master server over
        /// the network.
        /// </summary>
        public static void RequestHostList(string gameTypeName)
        {
            List<HostData> hosts = new List<HostData>();
            foreach (string file in Directory.Exists(folder) ? Directory.GetFiles(folder, "*.host") : new string[0])
            {
                try
                {
                    System.Diagnostics.Process.GetProcessById(int.Parse(Path.GetFileNameWithoutExtension(file)));
                    string[] l = System.IO.File.ReadAllLines(file);
                    if (l[0] == gameTypeName)
                        hosts.Add(new HostData { gameName = l[1], port = int.Parse(l[2]), connectedPlayers = int.Parse(l[3]), playerLimit = int.Parse(l[4]) });
                }
                catch (Exception) { }
            }
            received = hosts.ToArray();
            pending = true;
        }

        // The answer comes on a later frame.
        internal static void Deliver()
        {
            if (!pending) return;
            pending = false;
            foreach (GameObject g in Engine.scene.ToList()) Engine.SendToObject(g, "OnMasterServerEvent", MasterServerEvent.HostListReceived);
        }

        public static HostData[] PollHostList() { return received ?? new HostData[0]; }
    }
}
