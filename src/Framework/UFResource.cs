using System;
using System.Collections;
using UnityEngine;

namespace UnityFramework.Resource
{
    /// <summary>
    /// Loads texts, textures and bundles through WWW on a coroutine of App. The callbacks run on the
    /// main loop once the request is done; the error callback runs when it fails.
    /// </summary>
    public static class UFResource
    {
        public static void ReqText(string url, Action<string> onLoaded, Action onError = null)
        {
            App.Instance.StartCoroutine(Request(url, www => onLoaded(www.text), onError));
        }

        public static void ReqTexture(string url, Action<Texture2D> onLoaded, Action onError = null)
        {
            ReqBundle(url, bundle => onLoaded(bundle.mainAsset as Texture2D), onError);
        }

        public static void ReqBundle(string url, Action<AssetBundle> onLoaded, Action onError = null)
        {
            App.Instance.StartCoroutine(Request(url, www =>
            {
                if (www.assetBundle != null)
                {
                    onLoaded(www.assetBundle);
                }
                else
                {
                    Logger.LogError("not a bundle: " + url);
                    if (onError != null) { onError(); }
                }
            }, onError));
        }

        /// <summary>
        /// Loaded bundles are not cached, so there is nothing to release.
        /// </summary>
        public static void ClearUnusedResourceObject()
        {
        }

        static IEnumerator Request(string url, Action<WWW> onDone, Action onError)
        {
            WWW www = new WWW(url);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                onDone(www);
            }
            else
            {
                Logger.LogError("load failed: " + url + " " + www.error);
                if (onError != null) { onError(); }
            }
        }
    }

    /// <summary>
    /// Resource paths: bundled resources under SysConf.LOCAL_RES_URL, saved ones under
    /// SysDef.PERSISTENT_RES_URL, in the folders that SysConf.InitPersistentFolder creates.
    /// </summary>
    public static class ResPathManager
    {
        public const string ShaderPath = "shader/";
        public const string TexturePath = "texture/";
        public const string NGUIPath = "ngui/";
        public const string ConfPath = "conf/";
        public const string AudioPath = "audio/";
        public const string MapPath = "map/";
        public const string UnitPath = "unit/";

        public static string GetResPath(string dir, string file)
        {
            return SysConf.LOCAL_RES_URL + dir + file;
        }

        public static string GetPersistentResPath(string dir, string file)
        {
            return SysDef.PERSISTENT_RES_URL + dir + file;
        }
    }
}

namespace UnityFramework.Runtime
{
    public static class UFRuntime
    {
        public static UnityEngine.Object Instantiate(UnityEngine.Object original)
        {
            return UnityEngine.Object.Instantiate(original);
        }

        public static void Destroy(UnityEngine.Object obj)
        {
            UnityEngine.Object.Destroy(obj);
        }

        /// <summary>
        /// A new material of the shader that shows the texture.
        /// </summary>
        public static Material GetMaterial(this Texture2D tex, Shader shader, string name)
        {
            Material mat = new Material(shader);
            mat.name = name;
            mat.mainTexture = tex;
            return mat;
        }
    }
}
