using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// The connection to the game server (App.RPC).
/// Packets: a 4-byte big-endian length, then that many bytes of UTF-8 JSON, at most
/// SysDef.PACKET_MAX_LEN. Request {"id":n,"method":"name","args":[...]}; answer
/// {"id":n,"method":"name","result":...} (or "error" instead of "result").
/// A background thread reads the answers; Update, called every frame on the main thread, runs
/// their handlers and the connect/error callbacks, and sends "ping" every SysDef.PING_MILLIS.
/// </summary>
public class RPCManager
{
    /// <summary>One TCP connection and its reader thread; events of an old one are dropped.</summary>
    private class Connection
    {
        public TcpClient Client;
        public NetworkStream Stream;
        public volatile bool Closed;
        public readonly object WriteLock = new object();

        public void Close()
        {
            Closed = true;
            try { Client.Close(); } catch (Exception) { }
        }
    }

    private readonly object _queueLock = new object();
    private List<Action> _queue = new List<Action>();
    private readonly Dictionary<int, Action<JToken>> _pending = new Dictionary<int, Action<JToken>>();
    private readonly Stopwatch _sincePing = new Stopwatch();
    private Connection _conn;
    private Action<string> _onError;
    private int _nextId;

    public RPCManager()
    {
        Remote = new RemoteCalls(this);
    }

    /// <summary>The game's calls to the server.</summary>
    public RemoteCalls Remote { get; private set; }

    /// <summary>Whether a connection is open.</summary>
    public bool Connected
    {
        get { return _conn != null && _conn.Stream != null && !_conn.Closed; }
    }


    /// <summary>
    /// Opens a connection (closing any open one). onConnected, or onError with a message, runs from
    /// Update. onError also runs when the open connection fails later.
    /// </summary>
    public void Connect(string addr, int port, Action onConnected, Action<string> onError)
    {
        Close();
        _onError = onError;
        var conn = new Connection { Client = new TcpClient { NoDelay = true } };
        _conn = conn;

        conn.Client.ConnectAsync(addr, port).ContinueWith(task =>
        {
            if (task.IsFaulted || task.IsCanceled)
            {
                Exception e = task.Exception == null ? null : task.Exception.GetBaseException();
                Post(() => Fail(conn, "cannot connect to " + addr + ":" + port + (e == null ? "" : ": " + e.Message)));
                return;
            }
            Post(() =>
            {
                if (conn != _conn || conn.Closed)
                {
                    return;
                }
                try
                {
                    conn.Stream = conn.Client.GetStream();
                }
                catch (Exception e)
                {
                    Fail(conn, "cannot connect to " + addr + ":" + port + ": " + e.Message);
                    return;
                }
                var reader = new Thread(() => ReadLoop(conn)) { IsBackground = true, Name = "RPC reader" };
                reader.Start();
                _sincePing.Restart();
                Logger.LogMsg("connected to " + addr + ":" + port);
                if (onConnected != null)
                {
                    onConnected();
                }
            });
        });
    }

    /// <summary>
    /// Sends "login" with the account; on the answer App.Clock, App.Prop and App.HintManager take
    /// the player's state and onLoggedIn runs.
    /// </summary>
    public void Login(string account, Action onLoggedIn)
    {
        Call("login", result =>
        {
            JObject state = result as JObject;
            if (state == null)
            {
                string msg = "login failed";
                Logger.LogError(msg);
                if (_onError != null)
                {
                    _onError(msg);
                }
                return;
            }
            App.Clock.Sync((long?)state["serverTime"] ?? DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
            App.Prop.Load(state);
            App.HintManager.Load(state["hints"]);
            Logger.LogMsg("logged in as " + App.Prop.Player.Name);
            if (onLoggedIn != null)
            {
                onLoggedIn();
            }
        }, account);
    }

    /// <summary>
    /// Every frame, on the main thread: runs the callbacks of what arrived, then pings when
    /// SysDef.PING_MILLIS passed since the last ping.
    /// </summary>
    public void Update()
    {
        List<Action> run;
        lock (_queueLock)
        {
            if (_queue.Count == 0)
            {
                run = null;
            }
            else
            {
                run = _queue;
                _queue = new List<Action>();
            }
        }
        if (run != null)
        {
            foreach (var a in run)
            {
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    Logger.LogException(e, "RPC callback");
                }
            }
        }

        if (Connected && _sincePing.ElapsedMilliseconds >= SysDef.PING_MILLIS)
        {
            _sincePing.Restart();
            Call("ping", null);
        }
    }

    /// <summary>Closes the connection without calling onError; pending answers are dropped.</summary>
    public void Close()
    {
        if (_conn != null)
        {
            _conn.Close();
            _conn = null;
        }
        _pending.Clear();
    }

    /// <summary>
    /// Sends a call; onResult (may be null) runs from Update with the answer's result, or with
    /// null when the server answered an error.
    /// </summary>
    public void Call(string method, Action<JToken> onResult, params object[] args)
    {
        Connection conn = _conn;
        if (conn == null || conn.Stream == null || conn.Closed)
        {
            Logger.LogError("RPC " + method + " not sent: not connected");
            return;
        }

        var jargs = new JArray();
        if (args != null)
        {
            foreach (object a in args)
            {
                jargs.Add(a == null ? JValue.CreateNull() : JToken.FromObject(a));
            }
        }
        int id = ++_nextId;
        var request = new JObject { ["id"] = id, ["method"] = method, ["args"] = jargs };
        byte[] body = Encoding.UTF8.GetBytes(request.ToString(Formatting.None));
        if (body.Length > SysDef.PACKET_MAX_LEN)
        {
            Logger.LogError("RPC " + method + " not sent: " + body.Length + " bytes is longer than " + SysDef.PACKET_MAX_LEN);
            return;
        }
        byte[] packet = new byte[4 + body.Length];
        packet[0] = (byte)(body.Length >> 24);
        packet[1] = (byte)(body.Length >> 16);
        packet[2] = (byte)(body.Length >> 8);
        packet[3] = (byte)body.Length;
        Buffer.BlockCopy(body, 0, packet, 4, body.Length);

        if (onResult != null)
        {
            _pending[id] = onResult;
        }
        try
        {
            lock (conn.WriteLock)
            {
                conn.Stream.Write(packet, 0, packet.Length);
            }
        }
        catch (Exception e)
        {
            _pending.Remove(id);
            Fail(conn, "send " + method + " failed: " + e.Message);
        }
    }

    private void Post(Action a)
    {
        lock (_queueLock)
        {
            _queue.Add(a);
        }
    }

    /// <summary>Main thread: closes a failed connection and reports it once.</summary>
    private void Fail(Connection conn, string message)
    {
        if (conn != _conn)
        {
            return;
        }
        Close();
        Logger.LogError("RPC: " + message);
        if (_onError != null)
        {
            _onError(message);
        }
    }

    private void Dispatch(Connection conn, JObject msg)
    {
        if (conn != _conn)
        {
            return;
        }
        int? id = (int?)msg["id"];
        Action<JToken> handler;
        if (id == null || !_pending.TryGetValue(id.Value, out handler))
        {
            return; // ping answers and answers to calls without a handler
        }
        _pending.Remove(id.Value);
        JToken error = msg["error"];
        if (error != null && error.Type != JTokenType.Null)
        {
            Logger.LogError("RPC " + (string)msg["method"] + " error: " + error.ToString(Formatting.None));
            handler(null);
            return;
        }
        handler(msg["result"] ?? new JObject());
    }

    /// <summary>Background thread: reads packets into a buffer that grows as needed.</summary>
    private void ReadLoop(Connection conn)
    {
        byte[] header = new byte[4];
        byte[] buffer = new byte[SysDef.PACKET_DEFAULT_LEN];
        string reason;
        try
        {
            while (true)
            {
                if (!ReadExact(conn.Stream, header, 4))
                {
                    reason = "connection closed by the server";
                    break;
                }
                long len = ((long)header[0] << 24) | ((long)header[1] << 16) | ((long)header[2] << 8) | header[3];
                if (len > SysDef.PACKET_MAX_LEN)
                {
                    reason = "packet of " + len + " bytes is longer than " + SysDef.PACKET_MAX_LEN;
                    break;
                }
                if (len > buffer.Length)
                {
                    int size = buffer.Length;
                    while (size < len)
                    {
                        size = Math.Min(SysDef.PACKET_MAX_LEN, size * 2);
                    }
                    buffer = new byte[size];
                }
                if (!ReadExact(conn.Stream, buffer, (int)len))
                {
                    reason = "connection closed by the server";
                    break;
                }
                JObject msg;
                try
                {
                    msg = JObject.Parse(Encoding.UTF8.GetString(buffer, 0, (int)len));
                }
                catch (JsonException e)
                {
                    Logger.LogError("RPC: bad packet: " + e.Message);
                    continue;
                }
                Post(() => Dispatch(conn, msg));
            }
        }
        catch (Exception e)
        {
            reason = "connection lost: " + e.Message;
        }
        if (!conn.Closed)
        {
            conn.Close();
            Post(() => Fail(conn, reason));
        }
    }

    private static bool ReadExact(Stream s, byte[] buf, int count)
    {
        int got = 0;
        while (got < count)
        {
            int n = s.Read(buf, got, count - got);
            if (n <= 0)
            {
                return false;
            }
            got += n;
        }
        return true;
    }
}
