/*
 * Loads a replacement text table from Translation.txt and swaps strings for their replacements on
 * request. LoadText, which SysConf.Load starts, fills a static map keyed by the original text.
 * GetText looks a string up and returns its replacement, or the input unchanged. Newlines appear
 * as /? in the file's keys and values so that each entry fits on one line.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using UnityFramework.Resource;

public class TextDictionary
{
    /// <summary>
    /// Never cleared, so on a repeated LoadText each existing key keeps its first value.
    /// </summary>
    private static Dictionary<string, string> dic = new Dictionary<string, string>();

    public static void LoadText()
    {
        UFResource.ReqText(ResPathManager.GetResPath(string.Empty, "Translation.txt"), OnLoaded, () =>
        {
            Debug.Log("替换文本加载失败！");
        });
    }

    private static void OnLoaded(string text)
    {
        int count = 0;
        // Each line has the form key,value, and text after a second comma is dropped. A line
        // without a comma throws on keyValue[1] and is logged in the catch, which also happens for
        // an empty line after a final newline.
        string[] lines = text.Split('\n');
        foreach(string item in lines)
        {
            try
            {
                string[] keyValue = item.Split(',');
                if (!dic.ContainsKey(keyValue[0]))
                {
                    // Only '\r' is trimmed from the value so Windows line endings match; spaces
                    // around the comma stay part of the key and value.
                    dic.Add(keyValue[0], keyValue[1].TrimEnd('\r'));
                    count++;
                }
            }
            catch
            {
                Debug.Log("异常异常异常异常异常异常异常异常异常异常异常异常异常异常异常异常异常异常异常异常异常item>>>"+item);
                Debug.Log("异常异常异常异常异常异常异常异常异常异常异常异常异常异常异常异常异常异常异常异常异常item>>>" + item);
                Debug.Log("异常异常异常异常异常异常异常异常异常异常异常异常异常异常异常异常异常异常异常异常异常item>>>" + item);
                Debug.Log("异常异常异常异常异常异常异常异常异常异常异常异常异常异常异常异常异常异常异常异常异常item>>>" + item);
                Debug.Log("异常异常异常异常异常异常异常异常异常异常异常异常异常异常异常异常异常异常异常异常异常item>>>" + item);
                Debug.Log("异常异常异常异常异常异常异常异常异常异常异常异常异常异常异常异常异常异常异常异常异常item>>>" + item);
            }
            
        }
        Debug.Log("string[] lines.Length>>>" + lines.Length);
    }

    public static string GetText(string str)
    {
        // str must not be null, because Replace runs before the try. For example, "A\nB" is looked
        // up as "A/?B", and the /? marks in its value become newlines.
        string key = str.Replace("\n", "/?");
        try
        {
            if (dic.ContainsKey(key))
            {
                return dic[key].Replace("/?", "\n");
            }
        }
        catch
        {
            Debug.Log("文本替换出现异常：" + str);
        }
        // A miss is logged with the key and the table size, and the input is returned unchanged.
        Debug.Log("Test:Sun_name:<" + key + ">未替换" + dic.Count);
        return str;
    }
}
