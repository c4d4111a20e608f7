/*
 * Keeps a name-to-shader cache and loads fifteen shader asset bundles at startup. Awake seeds the
 * cache from the inspector array. LoadShareShader starts one coroutine per bundle, and each
 * coroutine counts a bundle that arrives with a main asset, calling onFinish when the count
 * reaches 15. The loaded bundles are only logged by main-asset name and counted; they are not
 * added to the cache. GetShader serves from the cache and falls back to Shader.Find, caching what
 * it finds.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using SimpleJSON;
using UnityFramework.Resource;

public class GraphicsResMgr : MonoBehaviour
{
    public delegate void OnFinishLoaded();
    public Shader[] shaders;

    public Texture2D LogoPridetra;

    /// <summary>
    /// Called once, when the fifteenth counted bundle has loaded; it stays null-safe because the
    /// call checks for a subscriber first.
    /// </summary>
    public OnFinishLoaded onFinish;

    /// <summary>
    /// Counts bundles that loaded with a main asset. It is never reset, so a second LoadShareShader
    /// call counts from 16 up and never equals 15 again, and onFinish does not fire a second time.
    /// </summary>
    private int m_shaderCount = 0;

    void Awake()
    {
        // Null entries are skipped, and when two shaders share a name the first one in the array
        // wins.
        foreach (var item in shaders)
        {
            if (item != null)
            {
                if (!m_shaderDic.ContainsKey(item.name))
                {
                    m_shaderDic.Add(item.name, item);
                }
            }
        }
    }

    /// <summary>
    /// 加载所有ugui shader
    /// </summary>
    public void LoadShareShader()
    {
        Logger.LogMsg("start load shader!");
        // All fifteen coroutines run at the same time and can finish in any order; only the total
        // count matters.
        StartCoroutine(CoroutineShader(ResPathManager.GetResPath(ResPathManager.ShaderPath, "Diffuse.bundle")));
        StartCoroutine(CoroutineShader(ResPathManager.GetResPath(ResPathManager.ShaderPath, "fx_alphablendtint.bundle")));
        StartCoroutine(CoroutineShader(ResPathManager.GetResPath(ResPathManager.ShaderPath, "fx_mask_additivetint.bundle")));
        StartCoroutine(CoroutineShader(ResPathManager.GetResPath(ResPathManager.ShaderPath, "mobile_particles_additive.bundle")));
        StartCoroutine(CoroutineShader(ResPathManager.GetResPath(ResPathManager.ShaderPath, "mobile_particles_alphablend.bundle")));
        StartCoroutine(CoroutineShader(ResPathManager.GetResPath(ResPathManager.ShaderPath, "particles_additive.bundle")));
        StartCoroutine(CoroutineShader(ResPathManager.GetResPath(ResPathManager.ShaderPath, "particles_alphablend.bundle")));
        StartCoroutine(CoroutineShader(ResPathManager.GetResPath(ResPathManager.ShaderPath, "particles_alphablendpmt.bundle")));
        StartCoroutine(CoroutineShader(ResPathManager.GetResPath(ResPathManager.ShaderPath, "sm_particles_alphablend.bundle")));
        StartCoroutine(CoroutineShader(ResPathManager.GetResPath(ResPathManager.ShaderPath, "tk_blend_vertexcolor.bundle")));
        StartCoroutine(CoroutineShader(ResPathManager.GetResPath(ResPathManager.ShaderPath, "unlit_premultiplied_colored.bundle")));
        StartCoroutine(CoroutineShader(ResPathManager.GetResPath(ResPathManager.ShaderPath, "unlit_transparent_colored_two_texture.bundle")));
        StartCoroutine(CoroutineShader(ResPathManager.GetResPath(ResPathManager.ShaderPath, "ngui_colormask.bundle")));
        StartCoroutine(CoroutineShader(ResPathManager.GetResPath(ResPathManager.ShaderPath, "ngui_grayedmask.bundle")));
        StartCoroutine(CoroutineShader(ResPathManager.GetResPath(ResPathManager.ShaderPath, "ngui_yellowmask.bundle")));
    }

    private IEnumerator CoroutineShader(string url)
    {
        WWW www = new WWW(url);
        // Yielding a WWW resumes the coroutine once the download has ended, whether it succeeded
        // or failed.
        yield return www;
        if (www.isDone)
        {
            // A failed download, or a bundle without a main asset, is not counted, and in that
            // case the count never reaches 15 and onFinish does not fire.
            if (www.assetBundle != null && www.assetBundle.mainAsset != null)
            {
                Logger.LogMsg(www.assetBundle.mainAsset.name);
                m_shaderCount++;
                // 15 matches the number of coroutines started in LoadShareShader, so adding or
                // removing a bundle there means changing this value too.
                if (m_shaderCount == 15)
                {
                    if (onFinish != null)
                    {
                        onFinish();
                    }

                }
            }
        }
    }

    /// <summary>
    /// Declared below Awake but filled by its field initializer when the object is constructed, so
    /// it already exists when Awake runs.
    /// </summary>
    private Dictionary<string, Shader> m_shaderDic = new Dictionary<string, Shader>();
    public Shader GetShader(string name)
    {
        // A hit returns the cached shader. A null result from Shader.Find is not cached, so a
        // missing name is searched for again on every call.
        if (m_shaderDic.ContainsKey(name))
        {
            return m_shaderDic[name];
        }

        Shader s = Shader.Find(name);
        if (s != null)
        {
            m_shaderDic.Add(name, s);
        }
        return s;
    }
}
