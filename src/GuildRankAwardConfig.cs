/*
 * Loads the guild rank reward table into the static dic and arr. Load clears both and hands the
 * table file and OnLoaded to ConfFact. OnLoaded decrypts each non-empty line, reads an id, a rank
 * type and two integer lists, and adds the row to dic by id and to arr. It then calls
 * ConfFact.OnConfLoaded. PostInitDic refills dic from arr and needs dic not to hold those ids.
 */
using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// 公会排行奖励全局配置表
/// </summary>
[System.Serializable]
public class GuildRankAwardConfig	
{
/// <summary>
/// 编号
/// </summary>	
public int id;
/// <summary>
/// 排名类型
/// </summary>	
public int rankType;
/// <summary>
/// 奖励货币类型
/// </summary>	
public int[] awardType;
/// <summary>
/// 奖励货币数量
/// </summary>	
public int[] awardCount;
	//
	// end of auto generated fields
	//
	//按id索引配置项字典
	public static Dictionary<int, GuildRankAwardConfig> dic = new Dictionary<int, GuildRankAwardConfig>();

	//配置项列表
	public static List<GuildRankAwardConfig> arr = new List<GuildRankAwardConfig>();
	public static void Load()
	{
		dic.Clear();
		arr.Clear();
        ConfFact.ReqConf("GuildRankAwardConfig.dk", OnLoaded);
	}

	public static void PostInitDic()
	{ 		
		foreach (GuildRankAwardConfig c in arr)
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

                // Cells 0 to 3 are read by index, so a row with fewer than four cells throws.
                dataArray = DesUtil.Decrypt(conText).Split(',');

                // A column past the table's 4 columns, starting with "1", marks the row disabled.
                if (dataArray.Length > 4 && dataArray[4].StartsWith("1"))
                    continue;

                for (int iter = 0; iter < dataArray.Length; ++iter)
                {
                    dataArray[iter] = dataArray[iter].Replace("\\u2c", ",");
                }

                GuildRankAwardConfig param = new GuildRankAwardConfig();

                param.id = System.Convert.ToInt32(dataArray[0] == string.Empty ? "0" : dataArray[0].Trim());
                param.rankType = System.Convert.ToInt32(dataArray[1] == string.Empty ? "0" : dataArray[1].Trim());
                if(dataArray[2] == string.Empty)
                	splitArray = new string[0];
                else
                	splitArray = dataArray[2].Split(',');
                param.awardType = new int[splitArray.Length];
                for (int iter = 0; iter < splitArray.Length; ++iter)
                {
                	if(splitArray[iter] == string.Empty)
                    	continue;
                    param.awardType[iter] = System.Convert.ToInt32(splitArray[iter].Trim());
                }
                if(dataArray[3] == string.Empty)
                	splitArray = new string[0];
                else
                	splitArray = dataArray[3].Split(',');
                // Parsed separately from awardType, so "1,2" here beside "5" there gives arrays of
                // 2 and 1. An empty element stays 0.
                param.awardCount = new int[splitArray.Length];
                for (int iter = 0; iter < splitArray.Length; ++iter)
                {
                	if(splitArray[iter] == string.Empty)
                    	continue;
                    param.awardCount[iter] = System.Convert.ToInt32(splitArray[iter].Trim());
                }
                // A repeated id makes Dictionary.Add throw, which the catch logs, and OnConfLoaded
                // is skipped.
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
