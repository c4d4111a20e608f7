/*
 * Loads a key-value configuration into a static map and exposes each setting as a typed property
 * with a fallback default. Load picks between a config.txt saved in persistent storage and the one
 * under the resource path, keeping the newer VERSION, or reads only the resource copy when nothing
 * was saved. The chosen text is parsed into confMap. Next, the file named by URLS_CONFIG is
 * fetched and merged on top, and only then does Loaded become true and onLoaded fire. SaveConf
 * writes a subset of the settings back and sets the PlayerPrefs flag that makes the next Load
 * compare both copies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityFramework.Resource;


internal class SysConf
{

    #region field

    /// <summary>
    /// PlayerPrefs key that SaveConf sets to 1. PlayerPrefs.GetInt returns 0 for a missing key, so
    /// before the first save Load takes the resource-path-only branch.
    /// </summary>
    public const string FLAG_SAVE_CONFIG = "f_save_config";
    /// <summary>
    /// Keys are stored upper-cased by ParseText. The getters below look up those upper-case names
    /// and return their defaults when a key is absent.
    /// </summary>
    private static Dictionary<string, string> confMap = new Dictionary<string, string>();

    private static bool loaded = false;
    /// <summary>
    /// Set when the persistent config.txt request fails, so the resource-path text is then used on
    /// its own whenever it arrives.
    /// </summary>
    private static bool persistentConfigLoss = false;
    /// <summary>
    /// loaded marks that config.txt has been parsed. urlsLoaded marks that the URLS_CONFIG file has
    /// been merged, or skipped on web players. Loaded needs both.
    /// </summary>
    private static bool urlsLoaded = false;

    public delegate void OnConfLoaded();
    /// <summary>
    /// Invoked after both stages finish, either from OnURLsLoaded or, on web players, directly from
    /// OnLoaded.
    /// </summary>
    public static OnConfLoaded onLoaded;

    /// <summary>
    /// Raw texts of the two config.txt copies, held until CheckUseWho has both; an empty string
    /// means that copy has not arrived.
    /// </summary>
    private static string s_persistentConfigStr = string.Empty;
    private static string s_resPathConfigStr = string.Empty;

    #endregion

    #region public property
    /// <summary>
    /// Reading packs VERSION into an integer, and writing formats the integer back into dotted
    /// form; for example, setting 1002003 stores "1.2.3".
    /// </summary>
    public static int VERSION_INT
    {
        get
        {
            return parseVersionInt(VERSION);
        }
        set
        {
            if (!confMap.ContainsKey("VERSION")) { confMap.Add("VERSION", string.Empty); }
            confMap["VERSION"] = parseVersionToString(value);
        }
    }

    public static string VERSION
    {
        get
        {
            // The default SysDef.DEFAULT_VERSION packs to 0 in parseVersionInt.
            return confMap.ContainsKey("VERSION") ? confMap["VERSION"] : SysDef.DEFAULT_VERSION;
        }
    }

    public static string PLATFORM
    {
        get
        {
            return confMap.ContainsKey("PLATFORM") ? confMap["PLATFORM"] : "app";
        }
    }

    public static bool LOCAL_TEST
    {
        get
        {
            // bool.Parse accepts "true" or "false" in any letter case and throws FormatException
            // on other text. The Convert.ToBoolean getters below behave the same for strings.
            return confMap.ContainsKey("LOCAL_TEST") ? bool.Parse(confMap["LOCAL_TEST"]) : false;
        }
    }

    public static bool LOAD_RES_FROM_CACHE
    {
        get
        {

            return confMap.ContainsKey("LOAD_RES_FROM_CACHE") ? Convert.ToBoolean(confMap["LOAD_RES_FROM_CACHE"]) : false;
        }
    }

    public static bool SHOW_SYS_INFO
    {
        get
        {
            return confMap.ContainsKey("SHOW_SYS_INFO") ? Convert.ToBoolean(confMap["SHOW_SYS_INFO"]) : false;
        }
    }

    public static bool LOG_TO_UI
    {
        get
        {
            // Defaults to true when the key is absent, as DEBUG does.
            return confMap.ContainsKey("LOG_TO_UI") ? Convert.ToBoolean(confMap["LOG_TO_UI"]) : true;
        }
    }

    public static bool DEBUG
    {
        get
        {
            return confMap.ContainsKey("DEBUG") ? Convert.ToBoolean(confMap["DEBUG"]) : true;
        }
    }

    public static int TIME_ZONE
    {
        get
        {
            // Convert.ToInt32 throws on non-numeric text; the value is 8 when the key is absent.
            return confMap.ContainsKey("TIME_ZONE") ? Convert.ToInt32(confMap["TIME_ZONE"]) : 8;
        }
    }

    public static string LOCAL_RES_URL
    {
        get
        {
            return confMap.ContainsKey("LOCAL_RES_URL") ? confMap["LOCAL_RES_URL"] : SysDef.DEFAULT_RES_URL;
        }
    }

    public static string URLS_CONFIG
    {
        get
        {
            return confMap.ContainsKey("URLS_CONFIG") ? confMap["URLS_CONFIG"] : SysDef.DEFAULT_RES_URL;
        }
    }

    public static bool FORBIDDEN_3RD
    {
        get
        {
            return confMap.ContainsKey("FORBIDDEN_3RD") ? Convert.ToBoolean(confMap["FORBIDDEN_3RD"]) : false;
        }
    }

    public static string ANNOUNCEMENT_URL
    {
        get
        {
            return confMap.ContainsKey("ANNOUNCEMENT_URL") ? confMap["ANNOUNCEMENT_URL"] : string.Empty;
        }
    }

    public static string VERIFY_VERSION
    {
        get
        {
            return confMap.ContainsKey("VERIFY_VERSION") ? confMap["VERIFY_VERSION"] : string.Empty;
        }
    }

    public static string ONLINE_RES_URL
    {
        get
        {
            return confMap.ContainsKey("ONLINE_RES_URL") ? confMap["ONLINE_RES_URL"] : SysDef.DEFAULT_RES_URL;
        }
    }

    public static string VERIFY_RES_URL
    {
        get
        {
            return confMap.ContainsKey("VERIFY_RES_URL") ? confMap["VERIFY_RES_URL"] : SysDef.DEFAULT_RES_URL;
        }
    }


    public static string FORCE_INSTALL_URL_IOS
    {
        get
        {
            return confMap.ContainsKey("FORCE_INSTALL_URL_IOS") ? confMap["FORCE_INSTALL_URL_IOS"] : string.Empty;
        }
    }

    public static string FORCE_INSTALL_URL_ANDROID
    {
        get
        {
            return confMap.ContainsKey("FORCE_INSTALL_URL_ANDROID") ? confMap["FORCE_INSTALL_URL_ANDROID"] : string.Empty;
        }
    }


    public static string FORCE_INSTALL_URL
    {
        get
        {
            // Returns the Android value on every platform; FORCE_INSTALL_URL_IOS is not read here.
            return FORCE_INSTALL_URL_ANDROID;
        }
    }

    public static string REMOTE_RES_URL
    {
        get
        {
            // Web players always use the built-in default. Otherwise an empty VERIFY_VERSION
            // selects ONLINE_RES_URL, and a set one selects VERIFY_RES_URL when the local VERSION
            // is at least VERIFY_VERSION. For example, VERSION 1.2.3 with VERIFY_VERSION 1.2.0
            // gives 1002003 >= 1002000, so VERIFY_RES_URL is used.
            var isWebPlayer = Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer;
            if(isWebPlayer)
            {
                return SysDef.DEFAULT_RES_URL;
            }
            else if(string.IsNullOrEmpty(VERIFY_VERSION))
            {
                return ONLINE_RES_URL;
            }
            else
            {
                return IS_VERIFY_VERSION ? VERIFY_RES_URL : ONLINE_RES_URL;	
            }
        }
    }

    public static bool IS_VERIFY_VERSION
    {
        get
        {
            // Compares the packed integers. An empty VERIFY_VERSION packs to 0, which makes this
            // true for any version, but REMOTE_RES_URL handles the empty case before asking.
            int localVNum = parseVersionInt(VERSION);
            int verifyVNum = parseVersionInt(VERIFY_VERSION);
            return localVNum >= verifyVNum;
        }
    }

    public static string SERVERS_URL
    {
        get
        {
            // Each read appends a new GUID, so successive requests for servers.txt use distinct
            // URLs. The base comes from REMOTE_RES_URL, so it depends on settings that are only
            // right after Load.
            return REMOTE_RES_URL + "servers.txt?guid=" + SysUtil.CreateGUID();
        }
    }

    public static bool FORCE_TUTORIAL
    {
        get
        {
            return confMap.ContainsKey("FORCE_TUTORIAL") ? bool.Parse(confMap["FORCE_TUTORIAL"]) : false;
        }
    }

    public static string CRASHREPORT_URL
    {
        get
        {
            return confMap.ContainsKey("CRASHREPORT_URL") ? confMap["CRASHREPORT_URL"] : SysDef.DEFAULT_CRASHREPORT_URL;
        }
    }

    public static string UPGRADE_URL
    {
        get
        {
            return confMap.ContainsKey("UPGRADE_URL") ? confMap["UPGRADE_URL"] : SysDef.DEFAULT_UPGRADE_URL;
        }
    }

    public static bool USE_UPGRADE
    {
        get
        {
            return confMap.ContainsKey("USE_UPGRADE") ? bool.Parse(confMap["USE_UPGRADE"]) : false;
        }
    }
    public static bool Loaded { get { return loaded && urlsLoaded; } }
    #endregion

    #region public method


    public static void Load()
    {
        // Resets all load state so that text left from an earlier Load cannot let CheckUseWho
        // decide before the new texts arrive.
        loaded = false;
        urlsLoaded = false;
        persistentConfigLoss = false;
        s_persistentConfigStr = s_resPathConfigStr = string.Empty;
        int flag = PlayerPrefs.GetInt(FLAG_SAVE_CONFIG);
        Debug.LogError("FLAG_SAVE_CONFIG:" + flag);
        if (flag > 0)
        {
            // Both copies are requested at once and can arrive in either order. If the persistent
            // request fails and the resource text is already here, that text is used at once;
            // otherwise OnResPathConfigLoaded sees persistentConfigLoss and uses it when it
            // arrives.
            UFResource.ReqText(ResPathManager.GetPersistentResPath(string.Empty, "/config.txt"), OnPersistentConfigLoaded, () =>{
                persistentConfigLoss = true;
                if (!string.IsNullOrEmpty(s_resPathConfigStr))//如果之前完成读取了
                {
                    OnLoaded(s_resPathConfigStr);
                }
            });

            // The failure callback does nothing, so completing Load depends on this request
            // succeeding.
            UFResource.ReqText(ResPathManager.GetResPath(string.Empty, "config.txt"), OnResPathConfigLoaded, () =>{});
        }
        else
        {
            // With no saved config, cached conf and ngui files in persistent storage are deleted,
            // and only the resource-path config.txt is read.
            ClearPersistentNGUIAndConf();
            UFResource.ReqText(ResPathManager.GetResPath(string.Empty, "config.txt"), OnLoaded, () => { });
        }
        // Starts loading the replacement text table alongside the config; Loaded does not wait for
        // it.
        TextDictionary.LoadText();
    }

    private static void OnPersistentConfigLoaded(string persistentConfig)
    {
        s_persistentConfigStr = persistentConfig;
        CheckUseWho();
    }

    private static void OnResPathConfigLoaded(string resPathConfig)
    {
        s_resPathConfigStr = resPathConfig;

        if (persistentConfigLoss)//如果不存在这个文件上面已经检查过了，直接从编辑器中取
        {
            OnLoaded(s_resPathConfigStr);

            return;
        }

        // With the persistent copy still pending or already present, the comparison is left to
        // CheckUseWho.
        CheckUseWho();
    }

    private static void CheckUseWho()
    {
        // Runs only once both texts are present, so whichever callback arrives second performs the
        // comparison.
        if (string.IsNullOrEmpty(s_resPathConfigStr))
        {
            return;
        }
        if (string.IsNullOrEmpty(s_persistentConfigStr))
        {
            return;
        }

        Dictionary<string, string> resConfMap = ParseConfigText(s_resPathConfigStr);
        Dictionary<string, string> persistentConfMap = ParseConfigText(s_persistentConfigStr);

        // Both texts must contain a VERSION line, because the dictionary indexer throws
        // KeyNotFoundException for a missing key.
        string resVersion = resConfMap["VERSION"];
        string persistentVersion = persistentConfMap["VERSION"];

        Debug.LogError("resVersion:" + parseVersionInt(resVersion) + "   persistentVersion:" + parseVersionInt(persistentVersion));
        // The resource copy wins only when it is strictly newer, so equal versions keep the
        // persistent copy; for example, 1.2.3 against 1.2.3 gives 1002003 > 1002003, which is
        // false, and the saved file is used.
        if (parseVersionInt(resVersion) > parseVersionInt(persistentVersion))
        {
            OnLoaded(s_resPathConfigStr);
        }
        else
        {
            OnLoaded(s_persistentConfigStr);
        }
    }


    /// <summary>
    /// Applies the same line rules as ParseText but fills a fresh map, which is used only to read
    /// VERSION from each candidate; returns null for empty text.
    /// </summary>
    private static Dictionary<string, string> ParseConfigText(string text)
    {
        if (text == null || text == string.Empty)
        {
            return null;
        }

        Dictionary<string, string> map = new Dictionary<string, string>();

        char[] TRIM = new char[] { ' ', '\n', '\t', '\r' };


        StringReader sr = new StringReader(text);
        string line = null;
        while ((line = sr.ReadLine()) != null)
        {
            string str = line.Trim(TRIM);
            if (str.StartsWith("#") || str == string.Empty)
            {
                continue;
            }

            string[] keyValue = str.Split(new char[] { '=' });
            if (keyValue.Length != 2)
            {
                continue;
            }

            string key = keyValue[0].Trim().ToUpper();
            string value = keyValue[1].Trim(TRIM);

            if (map.ContainsKey(key))
            {
                map[key] = value;
            }
            else
            {
                map.Add(key, value);
            }
        }

        return map;
    }

    private static void OnURLsLoaded(string text)
    {
        // Clears the status text set in OnLoaded.
        LoginFrame.SetUpgradeString(string.Empty);
        // confMap is not cleared first, so keys in the URLs file are added to the config.txt keys
        // and override any with the same name.
        ParseText(text);
        urlsLoaded = true;

        DebugInfos();

        if (onLoaded != null)
        {
            onLoaded();
        }
    }

    /// <summary>
    /// Replaces every setting with those from the chosen text; the URLs file is merged in
    /// afterwards.
    /// </summary>
    private static void OnLoaded(string text)
    {
        Logger.LogMsg("Finish load config.txt");
        confMap.Clear();
        ParseText(text);
        loaded = true;

        LoginFrame.SetUpgradeString("getting information from the server...");
        // Web players skip the URLs file and finish at once.
        if (Application.platform != RuntimePlatform.WindowsWebPlayer && Application.platform != RuntimePlatform.OSXWebPlayer)
        {
            LoadURLs();
        }
        else
        {
            urlsLoaded = true;
            if (onLoaded != null)
            {
                onLoaded();
            }
        }
    }

    private static void LoadURLs()
    {
        // On failure a message box is shown whose OK callback calls LoadURLs again, so the request
        // repeats for as long as it keeps failing and the user confirms.
        UFResource.ReqText(URLS_CONFIG + "?guid=" + SysUtil.CreateGUID(), OnURLsLoaded,
            () =>
            {
                MsgFrame.ActiveFrame(
                    TextConfig.dic[8116].value,
                    MsgFrame.MsgType.MSG_OK,
                    () =>
                    {
                        LoadURLs();
                    },
                    null,
                    TextConfig.dic[8117].value,
                    true
                );
            });
    }

    /// <summary>
    /// Each line is trimmed, and lines starting with # or left empty are skipped. A line must split
    /// on '=' into exactly two parts, so a value containing '=' drops the whole line. Keys are
    /// upper-cased and later lines override earlier ones; for example, " version = 1.2.3 " stores
    /// VERSION as "1.2.3".
    /// </summary>
    private static void ParseText(string text)
    {
        if (text == null || text == string.Empty)
        {
            return;
        }

        char[] TRIM = new char[] { ' ', '\n', '\t', '\r' };


        StringReader sr = new StringReader(text);
        string line = null;
        while ((line = sr.ReadLine()) != null)
        {
            string str = line.Trim(TRIM);
            if (str.StartsWith("#") || str == string.Empty)
            {
                continue;
            }

            string[] keyValue = str.Split(new char[] { '=' });
            if (keyValue.Length != 2)
            {
                continue;
            }

            string key = keyValue[0].Trim().ToUpper();
            string value = keyValue[1].Trim(TRIM);

            if (confMap.ContainsKey(key))
            {
                confMap[key] = value;
            }
            else
            {
                confMap.Add(key, value);
            }
        }
    }

    /// <summary>
    /// Packs major.minor.patch as major*1000000 + minor*1000 + patch, so "1.2.3" gives 1002003. A
    /// string without exactly three parts gives 0, a non-numeric part makes int.Parse throw, and a
    /// part of 1000 or more spills into the next field.
    /// </summary>
    public static int parseVersionInt(string versionStr)
    {
        string[] tmpStr = versionStr.Split(new char[] { '.' });
        int versionNum = 0;
        if (tmpStr.Length == 3)
        {
            versionNum += 1000000 * int.Parse(tmpStr[0].Trim());
            versionNum += 1000 * int.Parse(tmpStr[1].Trim());
            versionNum += int.Parse(tmpStr[2].Trim());
        }
        return versionNum;
    }
    

    private static void DebugInfos()
    {
        Logger.LogMsg("VERSION=" + VERSION);
        Logger.LogMsg("LOAD_RES_FROM_CACHE=" + LOAD_RES_FROM_CACHE);
        Logger.LogMsg("SHOW_SYS_INFO=" + SHOW_SYS_INFO);
        Logger.LogMsg("LOG_TO_UI=" + LOG_TO_UI);
        Logger.LogMsg("TIME_ZONE=" + TIME_ZONE);
        Logger.LogMsg("RES_URL=" + LOCAL_RES_URL);
        Logger.LogMsg("SERVERS_URL=" + SERVERS_URL);
        Logger.LogMsg("FORCE_TUTORIAL=" + FORCE_TUTORIAL);
        Logger.LogMsg("UPGRADE_URL=" + UPGRADE_URL);
        Logger.LogMsg("USE_UPGRADE=" + USE_UPGRADE);
        Logger.LogMsg("URLS_CONFIG=" + URLS_CONFIG);
    }


    /// <summary>
    /// The persistent path is empty on web players and on platforms not listed in SysDef, and
    /// nothing is saved there.
    /// </summary>
    public static void SaveConf()
    {
        if (SysDef.PERSISTENT_RES_URL == string.Empty)
        {
            return;
        }

        // OpenOrCreate keeps an existing file's bytes, so SetLength(0) truncates it before
        // writing; otherwise a shorter new text would leave old bytes at the end.
        using (FileStream fs = new FileStream(SysDef.PERSISTENT_RES_URL + "/config.txt", FileMode.OpenOrCreate, FileAccess.ReadWrite))
        {
            fs.SetLength(0);
            StreamWriter sw = new StreamWriter(fs);
            // Values come from the getters, so absent keys are written with their defaults. Keys
            // not listed here, such as PLATFORM or ONLINE_RES_URL, are not saved. Each line uses
            // the key = value form that ParseText reads back.
            sw.WriteLine(GetEncodingString("VERSION", parseVersionToString(VERSION_INT)));
            sw.WriteLine(GetEncodingString("TIME_ZONE", TIME_ZONE.ToString()));
            sw.WriteLine(GetEncodingString("SHOW_SYS_INFO", SHOW_SYS_INFO.ToString()));
            sw.WriteLine(GetEncodingString("LOG_TO_UI", LOG_TO_UI.ToString()));
            sw.WriteLine(GetEncodingString("LOAD_RES_FROM_CACHE", LOAD_RES_FROM_CACHE.ToString()));
            sw.WriteLine(GetEncodingString("CRASHREPORT_URL", CRASHREPORT_URL));
            sw.WriteLine(GetEncodingString("LOCAL_TEST", LOCAL_TEST.ToString()));
            sw.WriteLine(GetEncodingString("FORCE_TUTORIAL", FORCE_TUTORIAL.ToString()));
            sw.WriteLine(GetEncodingString("UPGRADE_URL", UPGRADE_URL));
            sw.WriteLine(GetEncodingString("USE_UPGRADE", USE_UPGRADE.ToString()));
            sw.WriteLine(GetEncodingString("URLS_CONFIG", URLS_CONFIG));
            sw.WriteLine(GetEncodingString("ANNOUNCEMENT_URL", ANNOUNCEMENT_URL));
            sw.Flush();
            sw.Close();

            // Marks that a saved copy exists, so the next Load compares it with the resource copy.
            PlayerPrefs.SetInt(FLAG_SAVE_CONFIG, 1);
        }
    }

    private static string GetEncodingString(string key, string value)
    {
        return key + " = " + value;
    }

    /// <summary>
    /// Reverses parseVersionInt: 1002003 gives major 1 with 2003 left, then minor 2 with 3 left,
    /// producing "1.2.3".
    /// </summary>
    private static string parseVersionToString(int vNum)
    {
        int major = vNum / 1000000;
        vNum -= major * 1000000;
        int minor = vNum / 1000;
        vNum -= minor * 1000;
        return major.ToString() + "." + minor.ToString() + "." + vNum.ToString();
    }

    /// <summary>
    ///  create Persistent Folder(if not exists)
    /// </summary>
    public static void InitPersistentFolder()
    {
        // The res folder is created first, and the platform folder and its subfolders are then
        // created under it.
        CreateDirectory(Application.persistentDataPath + "/res");
        string filePath = Application.persistentDataPath + "/res";
        // Editor and Windows player share the webplayer folder. On other platforms filePath stays
        // res and the subfolders land in it.
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXEditor)
        {
            filePath = Application.persistentDataPath + "/res/webplayer";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            filePath = Application.persistentDataPath + "/res/ios";
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            filePath = Application.persistentDataPath + "/res/android";
        }

        // CreateDirectory skips folders that already exist, so this can run on every start.
        CreateDirectory(filePath);
        CreateDirectory(filePath + "/animation");
        CreateDirectory(filePath + "/conf");
        CreateDirectory(filePath + "/FX");
        CreateDirectory(filePath + "/ngui");
        CreateDirectory(filePath + "/spriteCollection");
        CreateDirectory(filePath + "/text");
        CreateDirectory(filePath + "/texture");
        CreateDirectory(filePath + "/tk2dUI");
        CreateDirectory(filePath + "/audio");
        CreateDirectory(filePath + "/shader");
    }

    /// <summary>
    /// Directory.CreateDirectory also creates any missing parent folders.
    /// </summary>
    private static void CreateDirectory(string path)
    {
        DirectoryInfo dirInfo = new DirectoryInfo(path);
        if (!dirInfo.Exists)
        {
            Directory.CreateDirectory(path);
        }
    }

    private static void ClearPersistentNGUIAndConf()
    {
        Debug.LogError("ClearPersistentNGUIAndConf");
        string filePath = string.Empty;
        // On platforms not listed, filePath stays empty and the folders cleared become "/conf" and
        // "/ngui".
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXEditor)
        {
            filePath = Application.persistentDataPath + "/res/webplayer";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            filePath = Application.persistentDataPath + "/res/ios";
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            filePath = Application.persistentDataPath + "/res/android";
        }
        ClearPersistentFolderData(filePath + "/conf");
        ClearPersistentFolderData(filePath + "/ngui");
    }

    private static void ClearPersistentFolderData(string path)
    {
        try
        {

            DirectoryInfo dirInfo = new DirectoryInfo(path);
            if (dirInfo.Exists)
            {
                // Only files directly inside the folder are deleted, and subfolders are left
                // alone. An exception is logged and ends deletion for that folder.
                FileInfo[] childFile = dirInfo.GetFiles();
                foreach (FileInfo file in childFile)
                {
                    File.Delete(file.FullName);
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }

    }
    #endregion
}
