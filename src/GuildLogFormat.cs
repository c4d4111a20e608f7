/*
 * Loads the guild log text table into the static dic and arr. Load clears both and hands the table
 * file and OnLoaded to ConfFact. OnLoaded decrypts each non-empty line, reads an id and a text,
 * stores the row by id and in order, then signals ConfFact. PostInitDic refills dic from arr and
 * needs dic not to hold those ids.
 */
using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// 公会日志格式化全局配置
/// </summary>
[System.Serializable]
public class GuildLogFormat	
{
/// <summary>
/// key——公会日志相关故事编号id
/// </summary>	
public int id;
/// <summary>
/// value——显示内容{p}代表玩家姓名(左括号为全角)
/// </summary>	
public string logInfo;
	//
	// end of auto generated fields
	//
	//按id索引配置项字典
	public static Dictionary<int, GuildLogFormat> dic = new Dictionary<int, GuildLogFormat>();

	//配置项列表
	public static List<GuildLogFormat> arr = new List<GuildLogFormat>();
	public static void Load()
	{
		dic.Clear();
		arr.Clear();
        ConfFact.ReqConf("GuildLogFormat.dk", OnLoaded);
	}

	public static void PostInitDic()
	{ 		
		foreach (GuildLogFormat c in arr)
		{
			dic.Add(c.id, c);
		}
	}

    static void OnLoaded(string text)
    {
        try
        {
            string conText = null;
            string[] dataArray, splitArray;

            string[] lines = text.Split('\n');
            for (int i = 0; i < lines.Length; ++i)
            {
                conText = lines[i];
                if (conText.Length <= 0)
                {
                    continue;
                }

                // Only cells 0 and 1 are read, so a line without a comma throws
                // IndexOutOfRangeException and ends the load.
                dataArray = DesUtil.Decrypt(conText).Split(',');

                // A column past the table's 2 columns, starting with "1", marks the row disabled.
                if (dataArray.Length > 2 && dataArray[2].StartsWith("1"))
                    continue;

                for (int iter = 0; iter < dataArray.Length; ++iter)
                {
                    dataArray[iter] = dataArray[iter].Replace("\\u2c", ",");
                }

                GuildLogFormat param = new GuildLogFormat();

                param.id = System.Convert.ToInt32(dataArray[0] == string.Empty ? "0" : dataArray[0].Trim());
                param.logInfo = dataArray[1];
                dic.Add(param.id, param);
                arr.Add(param);
            }

            ConfFact.OnConfLoaded();
        }
        catch (System.Exception e)
        {
            Logger.LogException(e);
        }
    }

}
