// Stand-in for the game server: no game rules. It answers join master and every eOP_ETC request,
// pairs two players who ask for a match of the same type (the first to ask is the host), relays a
// guest's commands (code 1) to the host and the host's events (code 2) to the guest, and tells the
// one left when the other drops before the game result. On loopback, at a port that is a setting.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ExitGames.Client.Photon;

public class GameServer
{
    class Peer
    {
        public NetworkStream stream;
        public string name;
        public Peer partner;
        public bool ended;
    }

    readonly TcpListener listener;
    readonly TimeSpan wait;
    readonly Dictionary<byte, Peer> waiting = new Dictionary<byte, Peer>();

    public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

    /// <summary>Listens on loopback at the port (0: any free one); a match request waits that long
    /// for a second player.</summary>
    public GameServer(int port, TimeSpan wait)
    {
        this.wait = wait;
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        new Thread(Accept) { IsBackground = true }.Start();
    }

    public void Stop() { listener.Stop(); }

    void Accept()
    {
        try
        {
            while (true)
            {
                var peer = new Peer { stream = listener.AcceptTcpClient().GetStream() };
                new Thread(() => Serve(peer)) { IsBackground = true }.Start();
            }
        }
        catch (SocketException) { }
        catch (InvalidOperationException) { }
    }

    void Serve(Peer peer)
    {
        Tuple<byte, byte, Dictionary<byte, object>> m;
        while ((m = Wire.Read(peer.stream)) != null)
        {
            byte code = m.Item2;
            var param = m.Item3;
            lock (this)
            {
                if (code == 1 || code == 2)
                {
                    if (peer.partner != null) Send(peer.partner, Wire.EVENT, code, param);
                }
                else if (code == 255)
                {
                    peer.name = param[0] as string;
                    Send(peer, Wire.RESPONSE, code, new Dictionary<byte, object> { { 0, code } });
                }
                else if ((byte)param[0] == (byte)eOP_ETC.MATCH)
                {
                    Match(peer, (byte)param[1], (string)param[2]);
                }
                else
                {
                    if ((byte)param[0] == (byte)eOP_ETC.GAME_RESULT) peer.ended = true;
                    Send(peer, Wire.RESPONSE, code, new Dictionary<byte, object> { { 0, param[0] } });
                }
            }
        }
        lock (this)
        {
            foreach (var kv in waiting)
                if (kv.Value == peer) { waiting.Remove(kv.Key); break; }
            var other = peer.partner;
            if (other != null && !peer.ended && !other.ended)
                Send(other, Wire.EVENT, 2, new Dictionary<byte, object> { { 0, (byte)eGAME_SERVER_EVT.GAME_DISCONNECTED } });
            if (other != null) other.partner = null;
        }
    }

    void Match(Peer peer, byte type, string name)
    {
        peer.name = name;
        peer.ended = false;
        if (waiting.TryGetValue(type, out var host) && host != peer)
        {
            waiting.Remove(type);
            host.partner = peer;
            peer.partner = host;
            foreach (var p in new[] { host, peer }) Answer(p, host.name, name, type);
            return;
        }
        waiting[type] = peer;
        System.Threading.Tasks.Task.Delay(wait).ContinueWith(_ =>
        {
            lock (this)
            {
                if (waiting.TryGetValue(type, out var alone) && alone == peer)
                {
                    waiting.Remove(type);
                    Answer(peer, name, null, type);
                }
            }
        });
    }

    void Answer(Peer p, string host, string guest, byte type)
    {
        Send(p, Wire.RESPONSE, (byte)eOPERATION_CODE.opETC, new Dictionary<byte, object>
        {
            { 0, (byte)eOP_ETC.MATCH }, { 1, host }, { 2, guest }, { 3, type },
        });
    }

    static void Send(Peer p, byte kind, byte code, Dictionary<byte, object> param)
    {
        try { Wire.Write(p.stream, kind, code, param); }
        catch (Exception) { }
    }

    /// <summary>dotnet run --project stubs/Server -- [port] [match wait in seconds]</summary>
    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 5055;
        double seconds = args.Length > 1 ? double.Parse(args[1]) : 5;
        var server = new GameServer(port, TimeSpan.FromSeconds(seconds));
        Console.WriteLine("Game server stand-in on 127.0.0.1:" + server.Port + ", match wait " + seconds + " s");
        Thread.Sleep(Timeout.Infinite);
    }
}
