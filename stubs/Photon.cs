// Stand-in for the Photon client library (ExitGames.Client.Photon): a peer that talks to the game
// server stand-in over TCP. Callbacks wait in a queue until Service() hands them to the listener on
// the caller's thread. Parameters travel as Dictionary<byte, object> of byte, bool, int, float,
// string (null too) and byte[]; an enum travels as its underlying number.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace ExitGames.Client.Photon
{
    public enum ConnectionProtocol { Udp, Tcp }

    public enum StatusCode { Connect, Disconnect, ExceptionOnConnect }

    public class OperationResponse
    {
        public byte OperationCode;
        public Dictionary<byte, object> Parameters;
    }

    public class EventData
    {
        public byte Code;
        public Dictionary<byte, object> Parameters;
    }

    public interface IPhotonPeerListener
    {
        void OnOperationResponse(OperationResponse operationResponse);
        void OnStatusChanged(StatusCode statusCode);
        void OnEvent(EventData eventData);
    }

    /// <summary>One message on the wire: a kind (request, response or event), a code and the parameters.</summary>
    public static class Wire
    {
        public const byte REQUEST = 0, RESPONSE = 1, EVENT = 2;

        public static void Write(Stream s, byte kind, byte code, Dictionary<byte, object> param)
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            w.Write(kind);
            w.Write(code);
            w.Write((byte)param.Count);
            foreach (var kv in param)
            {
                w.Write(kv.Key);
                object v = kv.Value is Enum ? Convert.ChangeType(kv.Value, Enum.GetUnderlyingType(kv.Value.GetType())) : kv.Value;
                switch (v)
                {
                    case null: w.Write((byte)0); break;
                    case byte b: w.Write((byte)1); w.Write(b); break;
                    case bool b: w.Write((byte)2); w.Write(b); break;
                    case int i: w.Write((byte)4); w.Write(i); break;
                    case float f: w.Write((byte)5); w.Write(f); break;
                    case string str: w.Write((byte)6); w.Write(str); break;
                    case byte[] a: w.Write((byte)7); w.Write(a.Length); w.Write(a); break;
                    default: throw new NotSupportedException(v.GetType().Name);
                }
            }
            var body = ms.ToArray();
            lock (s)
            {
                s.Write(BitConverter.GetBytes(body.Length), 0, 4);
                s.Write(body, 0, body.Length);
                s.Flush();
            }
        }

        /// <summary>Blocks for the next message; null when the stream ends.</summary>
        public static Tuple<byte, byte, Dictionary<byte, object>> Read(Stream s)
        {
            var len = ReadExact(s, 4);
            if (len == null) return null;
            var body = ReadExact(s, BitConverter.ToInt32(len, 0));
            if (body == null) return null;
            var r = new BinaryReader(new MemoryStream(body));
            byte kind = r.ReadByte(), code = r.ReadByte(), count = r.ReadByte();
            var param = new Dictionary<byte, object>();
            for (int n = 0; n < count; n++)
            {
                byte key = r.ReadByte();
                switch (r.ReadByte())
                {
                    case 0: param[key] = null; break;
                    case 1: param[key] = r.ReadByte(); break;
                    case 2: param[key] = r.ReadBoolean(); break;
                    case 4: param[key] = r.ReadInt32(); break;
                    case 5: param[key] = r.ReadSingle(); break;
                    case 6: param[key] = r.ReadString(); break;
                    case 7: param[key] = r.ReadBytes(r.ReadInt32()); break;
                }
            }
            return Tuple.Create(kind, code, param);
        }

        static byte[] ReadExact(Stream s, int n)
        {
            var buf = new byte[n];
            int got = 0;
            try
            {
                while (got < n)
                {
                    int k = s.Read(buf, got, n - got);
                    if (k <= 0) return null;
                    got += k;
                }
            }
            catch (IOException) { return null; }
            catch (ObjectDisposedException) { return null; }
            return buf;
        }
    }

    public class PhotonPeer
    {
        readonly IPhotonPeerListener listener;
        readonly ConcurrentQueue<Action> pending = new ConcurrentQueue<Action>();
        TcpClient client;
        NetworkStream stream;

        /// <summary>
        /// The protocol argument is ignored and TCP is always used; Photon picks UDP or TCP from
        /// it.
        /// </summary>
        public PhotonPeer(IPhotonPeerListener listener, ConnectionProtocol protocolType)
        {
            this.listener = listener;
        }

        /// <summary>Connects in the background to "host:port"; Service reports the outcome.</summary>
        public bool Connect(string serverAddress, string applicationName)
        {
            // The application name is ignored here, whereas Photon sends it to the server to
            // choose the application.
            var parts = serverAddress.Split(':');
            client = new TcpClient();
            Task.Run(() =>
            {
                try
                {
                    client.Connect(parts[0], int.Parse(parts[1]));
                    stream = client.GetStream();
                }
                catch (Exception)
                {
                    pending.Enqueue(() => listener.OnStatusChanged(StatusCode.ExceptionOnConnect));
                    return;
                }
                pending.Enqueue(() => listener.OnStatusChanged(StatusCode.Connect));
                Tuple<byte, byte, Dictionary<byte, object>> m;
                while ((m = Wire.Read(stream)) != null)
                {
                    var msg = m;
                    if (msg.Item1 == Wire.RESPONSE)
                        pending.Enqueue(() => listener.OnOperationResponse(new OperationResponse { OperationCode = msg.Item2, Parameters = msg.Item3 }));
                    else
                        pending.Enqueue(() => listener.OnEvent(new EventData { Code = msg.Item2, Parameters = msg.Item3 }));
                }
                pending.Enqueue(() => listener.OnStatusChanged(StatusCode.Disconnect));
            });
            return true;
        }

        /// <summary>Hands what has arrived to the listener.</summary>
        public void Service()
        {
            while (pending.TryDequeue(out var a)) a();
        }

        public void Disconnect()
        {
            client?.Close();
        }

        public bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable)
        {
            return OpCustom(customOpCode, customOpParameters, sendReliable, 0, false);
        }

        /// <summary>
        /// sendReliable, channelId and encrypt are ignored, and every operation goes over the one
        /// TCP stream; Photon uses them for delivery mode, channel and encryption.
        /// </summary>
        public bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable, byte channelId, bool encrypt)
        {
            if (stream == null) return false;
            try
            {
                Wire.Write(stream, Wire.REQUEST, customOpCode, customOpParameters);
                return true;
            }
            catch (IOException) { return false; }
            catch (ObjectDisposedException) { return false; }
        }
    }
}
