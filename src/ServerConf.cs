/*
 * Fetches a server list text from SysConf.SERVERS_URL and turns each line into a ServerInfo. Load
 * clears the Loaded flag and starts the request. When the text arrives, the list is cleared,
 * refilled line by line, flagged as loaded and logged. ServerList returns the live list, so
 * callers see it emptied and refilled on a later Load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityFramework.Resource;


internal class ServerConf
{
    static private char[] TRIM = new char[] { ' ', '\n', '\t', '\r' };

    /// <summary>
    /// Shared by all callers; OnLoaded clears and refills this same instance rather than replacing
    /// it.
    /// </summary>
    static private List<ServerInfo> serverList = new List<ServerInfo>();

    static private bool loaded = false;
    public static bool Loaded { get { return loaded; } }

    public static List<ServerInfo> ServerList { get { return serverList; } }

    public static void Load()
    {
        loaded = false;
        UFResource.ReqText(SysConf.SERVERS_URL, OnLoaded);
    }

    /// <summary>
    /// Matches on address and port only; name, ID and status are ignored.
    /// </summary>
    public static bool HasServerInfo(ServerInfo info)
    {
        if (info == null)
        {
            return false;
        }
        foreach (var temp in ServerList)
        {
            if (info.Addr == temp.Addr && info.Port == temp.Port)
            {
                return true;
            }
        }

        return false;
    }

    private static void OnLoaded(string text)
    {
        serverList.Clear();
        ParseText(text);
        loaded = true;

        DebugInfos();
    }

    /// <summary>
    /// Skips blank lines and lines starting with #. A line whose ServerInfo constructor throws is
    /// logged and left out, and parsing goes on with the next line.
    /// </summary>
    private static void ParseText(string text)
    {
        if (text == null || text == string.Empty)
        {
            return;
        }

        StringReader sr = new StringReader(text);
        string line = null;
        while ((line = sr.ReadLine()) != null)
        {
            string str = line.Trim(TRIM);
            if (str.StartsWith("#") || str == string.Empty)
            {
                continue;
            }

            try
            {
                serverList.Add(new ServerInfo(str));
            }
            catch (Exception e1)
            {
                Logger.LogException(e1, "parse server info error");
            }
        }
    }

    private static void DebugInfos()
    {
        for (int i = 0; i < serverList.Count; i++)
        {
            ServerInfo info = serverList[i];
            Logger.LogMsg(info.ToString());
        }
    }

    public class ServerInfo
    {
        private string _name;
        private string _addr;
        private int _port;
        private int _status;
        private int _serverID = 1;

        /// <summary>
        /// Expects the form name = id:addr:port:status, for example "main = 2:host:9000:1". A line
        /// with no '=' or fewer than four ':' parts throws IndexOutOfRangeException, a non-numeric
        /// id, port or status throws FormatException, and any extra parts are ignored.
        /// </summary>
        public ServerInfo(string config)
        {
            string[] keyValue = config.Split(new char[] { '=' });
            _name = keyValue[0].Trim(TRIM);
            string[] valueInfo = keyValue[1].Split(new char[] { ':' });
            _serverID = Int32.Parse(valueInfo[0].Trim(TRIM));
            _addr = valueInfo[1].Trim(TRIM);
            _port = Int32.Parse(valueInfo[2].Trim(TRIM));
            _status = Int32.Parse(valueInfo[3].Trim(TRIM));
        }

        public int ServerID { get { return _serverID; } }
        public string Name { get { return _name; } }
        public string Addr { get { return _addr; } }
        public int Port { get { return _port; } }
        public int Status { get { return _status; } }

        public override string ToString()
        {
            // Rebuilds the config-line form of the entry; DebugInfos logs it.
            return Name + "=" + ServerID + ":" + Addr + ":" + Port + ":" + Status;
        }
    }
}
