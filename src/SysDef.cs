/*
 * Holds fixed runtime limits and default locations chosen per platform. DEFAULT_RES_URL is the
 * built-in resource root that SysConf falls back to when a URL key is absent. PERSISTENT_RES_URL
 * is the writable folder, and it is empty where SysConf.SaveConf must not write.
 */
using System.IO;
using UnityEngine;

internal class SysDef
{
    public const int TARGET_FPS = 60;
    /// <summary>
    /// 10000 milliseconds is 10 seconds.
    /// </summary>
    public const long PING_MILLIS = 10000L;
    /// <summary>
    /// 1048576 bytes is 1 MiB.
    /// </summary>
    public const int PACKET_MAX_LEN = 1048576;
    public const int PACKET_DEFAULT_LEN = 256;

    public const string DEFAULT_VERSION = "0.0.0";
    public const string DEFAULT_CRASHREPORT_URL = "http://www.game-updates.example:8080/lol/crashlog/update.php";
    public const string DEFAULT_UPGRADE_URL = "http://www.game-updates.example:8080/lol/upgrade/";
    public static string DEFAULT_RES_URL
    {
        get
        {
            RuntimePlatform platform = Application.platform;
            switch (platform)
            {
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.WindowsEditor:
                    // Editors read the Android resource folder two levels above the project's data
                    // folder through a file URL.
                    return "file:///" + Application.dataPath + "/../../res/android/";
                case RuntimePlatform.OSXWebPlayer:
                case RuntimePlatform.WindowsWebPlayer:
                    // Web players use a relative path.
                    return "webplayer/";
                case RuntimePlatform.Android:
                    return System.IO.Path.Combine(Application.streamingAssetsPath, "res/android/");
                case RuntimePlatform.IPhonePlayer:
                    return "file:///" + Application.dataPath + "/res/ios/";
                case RuntimePlatform.WindowsPlayer:
                    return "file:///" + Application.dataPath + "/../../res/webplayer/";
                default:
                    return "file:///" + Application.dataPath + "/res/";
            }
        }
    }

    public static string PERSISTENT_RES_URL
    {
        get
        {
            RuntimePlatform platform = Application.platform;
            switch (platform)
            {
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.WindowsEditor:
                    // Editors share the webplayer folder, matching the layout InitPersistentFolder
                    // creates for editors.
                    return Application.persistentDataPath + "/res/webplayer/";
                case RuntimePlatform.OSXWebPlayer:
                case RuntimePlatform.WindowsWebPlayer:
                    // An empty result makes SysConf.SaveConf return without writing.
                    return string.Empty;
                case RuntimePlatform.Android:
                    return Application.persistentDataPath + "/res/android/";
                case RuntimePlatform.IPhonePlayer:
                    return Application.persistentDataPath + "/res/ios/";
                default:
                    return string.Empty;
            }
        }
    }
}
