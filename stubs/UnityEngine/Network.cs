// Stand-in for the Unity engine, which can't be had here: the network (peers, views, remote calls, the host list).
using System;
using System.Linq;

namespace UnityEngine
{
    public enum NetworkPeerType { Disconnected, Server, Client, Connecting }
    public enum NetworkDisconnection { LostConnection, Disconnected }
    public enum MasterServerEvent { RegistrationFailedGameType, RegistrationFailedGameName, RegistrationFailedNoServer, RegistrationSucceeded, HostListReceived }
    public enum RPCMode { Server, Others, OthersBuffered, All, AllBuffered }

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
        public void RPC(string name, RPCMode mode, params object[] args)
        {
            if (mode == RPCMode.All || mode == RPCMode.AllBuffered || (mode == RPCMode.Server && Network.isServer))
                Network.Deliver(this, name, args, new NetworkPlayer());
        }
        public void RPC(string name, NetworkPlayer target, params object[] args)
        {
            if (target.id == 0) Network.Deliver(this, name, args, new NetworkPlayer());
        }
    }

    public static class Network
    {
        public static NetworkPeerType peerType;
        public static bool isServer { get { return peerType == NetworkPeerType.Server; } }
        public static bool isClient { get { return peerType == NetworkPeerType.Client; } }
        public static bool HavePublicAddress() { return false; }

        public static void InitializeServer(int connections, int listenPort, bool useNat)
        {
            peerType = NetworkPeerType.Server;
            foreach (var g in Engine.scene.ToList()) Engine.SendToObject(g, "OnServerInitialized");
        }

        public static void Connect(HostData host)
        {
            foreach (var g in Engine.scene.ToList()) Engine.SendToObject(g, "OnFailedToConnect");
        }

        public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
        {
            return Object.Instantiate(prefab, position, rotation);
        }

        // Runs the [RPC] method of that name on every behaviour of the view's object.
        internal static void Deliver(NetworkView view, string name, object[] args, NetworkPlayer sender)
        {
            foreach (var b in view.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                var m = Engine.Method(b.GetType(), name);
                if (m == null || !m.IsDefined(typeof(RPC), false)) continue;
                var ps = m.GetParameters();
                var call = args.Concat(new object[] { new NetworkMessageInfo { sender = sender } }).Take(ps.Length).ToArray();
                m.Invoke(b, call);
            }
        }
    }

    public static class MasterServer
    {
        public static void RegisterHost(string gameTypeName, string gameName) { }
        public static void RequestHostList(string gameTypeName) { }
        public static HostData[] PollHostList() { return new HostData[0]; }
    }
}
