// Game server stand-in (not the real game server): listens on 127.0.0.1, answers `login` with
// the player's state read from a JSON data file, and acknowledges every other call after printing
// its name and arguments. Usable in-process by tests (new GameServer(port, file).Start()).
//
// Protocol: each packet is a 4-byte big-endian length followed by that many bytes of UTF-8 JSON,
// at most PACKET_MAX_LEN bytes (the client's SysDef.PACKET_MAX_LEN).
// Request: {"id":n,"method":"name","args":[...]}. Answer: {"id":n,"method":"name","result":<json>}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class GameServer
{
    /// <summary>The longest packet body either side accepts (SysDef.PACKET_MAX_LEN).</summary>
    public const int PACKET_MAX_LEN = 1048576;

    private readonly int _port;
    private readonly string _dataFile;
    private readonly List<string> _received = new List<string>();
    private readonly List<TcpClient> _clients = new List<TcpClient>();
    private TcpListener _listener;
    private Thread _acceptThread;
    private volatile bool _running;

    /// <param name="port">Port on 127.0.0.1; 0 picks a free one (read it from Port after Start).</param>
    /// <param name="dataFile">The player's state (player.json); read again at every login.</param>
    public GameServer(int port, string dataFile)
    {
        _port = port;
        _dataFile = dataFile;
    }

    /// <summary>The port listened on (the chosen one when 0 was given), valid after Start.</summary>
    public int Port { get; private set; }

    /// <summary>
    /// One line per call received except ping, in arrival order: the method name and its
    /// arguments as compact JSON, e.g. <c>heroTeams(1,[2001,2002,0,0,0])</c>. A copy.
    /// </summary>
    public List<string> Received
    {
        get { lock (_received) { return new List<string>(_received); } }
    }

    public void Start()
    {
        if (_running)
        {
            return;
        }
        _listener = new TcpListener(IPAddress.Loopback, _port);
        _listener.Start();
        Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
        _running = true;
        _acceptThread = new Thread(AcceptLoop) { IsBackground = true, Name = "GameServer accept" };
        _acceptThread.Start();
    }

    public void Stop()
    {
        if (!_running)
        {
            return;
        }
        _running = false;
        try { _listener.Stop(); } catch (Exception) { }
        lock (_clients)
        {
            foreach (var c in _clients)
            {
                try { c.Close(); } catch (Exception) { }
            }
            _clients.Clear();
        }
        if (_acceptThread != null && _acceptThread != Thread.CurrentThread)
        {
            _acceptThread.Join(2000);
        }
    }

    private void AcceptLoop()
    {
        while (_running)
        {
            TcpClient client;
            try
            {
                client = _listener.AcceptTcpClient();
            }
            catch (Exception)
            {
                break; // listener stopped
            }
            client.NoDelay = true;
            lock (_clients)
            {
                _clients.Add(client);
            }
            var t = new Thread(() => Serve(client)) { IsBackground = true, Name = "GameServer client" };
            t.Start();
        }
    }

    private void Serve(TcpClient client)
    {
        try
        {
            NetworkStream stream = client.GetStream();
            byte[] header = new byte[4];
            while (_running)
            {
                if (!ReadExact(stream, header, 4))
                {
                    break;
                }
                long len = ((long)header[0] << 24) | ((long)header[1] << 16) | ((long)header[2] << 8) | header[3];
                if (len > PACKET_MAX_LEN)
                {
                    Log("packet of " + len + " bytes is longer than " + PACKET_MAX_LEN + "; closing the connection");
                    break;
                }
                byte[] body = new byte[len];
                if (!ReadExact(stream, body, (int)len))
                {
                    break;
                }

                JObject request;
                try
                {
                    request = JObject.Parse(Encoding.UTF8.GetString(body));
                }
                catch (JsonException e)
                {
                    Log("bad packet: " + e.Message);
                    continue;
                }

                JObject answer = Handle(request);
                if (answer != null)
                {
                    WritePacket(stream, answer);
                }
            }
        }
        catch (Exception e)
        {
            if (_running)
            {
                Log("connection error: " + e.Message);
            }
        }
        finally
        {
            lock (_clients)
            {
                _clients.Remove(client);
            }
            try { client.Close(); } catch (Exception) { }
        }
    }

    private JObject Handle(JObject request)
    {
        string method = (string)request["method"];
        if (string.IsNullOrEmpty(method))
        {
            Log("request without a method: " + request.ToString(Formatting.None));
            return null;
        }
        JArray args = request["args"] as JArray ?? new JArray();

        JToken result;
        if (method == "ping")
        {
            result = new JObject();
        }
        else
        {
            var parts = new List<string>();
            foreach (var a in args)
            {
                parts.Add(a.ToString(Formatting.None));
            }
            string line = method + "(" + string.Join(",", parts) + ")";
            lock (_received)
            {
                _received.Add(line);
            }
            Console.WriteLine(line);

            switch (method)
            {
                case "login":
                    result = LoadPlayerState();
                    break;
                case "buyGoodsM":
                    result = new JObject { ["orderId"] = Guid.NewGuid().ToString() };
                    break;
                case "hireHero":
                    result = new JObject { ["ok"] = true };
                    break;
                default:
                    result = new JObject();
                    break;
            }
        }

        return new JObject
        {
            ["id"] = request["id"],
            ["method"] = method,
            ["result"] = result,
        };
    }

    /// <summary>The data file's JSON with serverTime set to now (Unix milliseconds, UTC).</summary>
    private JToken LoadPlayerState()
    {
        JObject state;
        try
        {
            state = JObject.Parse(File.ReadAllText(_dataFile));
        }
        catch (Exception e)
        {
            Log("cannot read the player data file " + _dataFile + ": " + e.Message);
            state = new JObject();
        }
        state["serverTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        return state;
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

    private static void WritePacket(Stream s, JObject message)
    {
        byte[] body = Encoding.UTF8.GetBytes(message.ToString(Formatting.None));
        if (body.Length > PACKET_MAX_LEN)
        {
            throw new InvalidOperationException("answer longer than " + PACKET_MAX_LEN + " bytes");
        }
        byte[] packet = new byte[4 + body.Length];
        packet[0] = (byte)(body.Length >> 24);
        packet[1] = (byte)(body.Length >> 16);
        packet[2] = (byte)(body.Length >> 8);
        packet[3] = (byte)body.Length;
        Buffer.BlockCopy(body, 0, packet, 4, body.Length);
        s.Write(packet, 0, packet.Length);
        s.Flush();
    }

    private void Log(string msg)
    {
        Console.Error.WriteLine("[GameServer] " + msg);
    }
}
