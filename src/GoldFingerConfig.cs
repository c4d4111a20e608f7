/*
 * Loads a three-column integer table into the static dic and arr. Load clears both and hands the
 * table file and OnLoaded to ConfFact. OnLoaded decrypts each non-empty line, converts cells 0 to
 * 2 into a row that it stores by id and in order, then calls ConfFact.OnConfLoaded. PostInitDic
 * refills dic from arr and needs dic not to hold those ids.
 */
using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// 金手指%8解%1挂%1机时长
/// </summary>
[System.Serializable]
public class GoldFingerConfig	
{
/// <summary>
/// 领取次数
/// </summary>	
public int id;
/// <summary>
/// 领取挂机奖励的金币基础数量
/// </summary>	
public int goldReward;
/// <summary>
/// 领取挂机奖励比例上限额外增加的领取次数
/// </summary>	
public int rewardLvEx;
	//
	// end of auto generated fields
	//
	//按id索引配置项字典
	public static Dictionary<int, GoldFingerConfig> dic = new Dictionary<int, GoldFingerConfig>();

	//配置项列表
	public static List<GoldFingerConfig> arr = new List<GoldFingerConfig>();
	public static void Load()
	{
		dic.Clear();
		arr.Clear();
        // ConfFact gets the file name and OnLoaded, which receives the table's text.
        ConfFact.ReqConf("GoldFingerConfig.dk", OnLoaded);
	}

	public static void PostInitDic()
	{ 		
		foreach (GoldFingerConfig c in arr)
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

                dataArray = DesUtil.Decrypt(conText).Split(',');

                // A column past the table's 3 columns, starting with "1", marks the row disabled.
                if (dataArray.Length > 3 && dataArray[3].StartsWith("1"))
                    continue;

                for (int iter = 0; iter < dataArray.Length; ++iter)
                {
                    dataArray[iter] = dataArray[iter].Replace("\\u2c", ",");
                }

                GoldFingerConfig param = new GoldFingerConfig();

                param.id = System.Convert.ToInt32(dataArray[0] == string.Empty ? "0" : dataArray[0].Trim());
                // An empty cell reads as 0; e.g. ",," in cells 1 and 2 gives goldReward 0 and
                // rewardLvEx 0.
                param.goldReward = System.Convert.ToInt32(dataArray[1] == string.Empty ? "0" : dataArray[1].Trim());
                param.rewardLvEx = System.Convert.ToInt32(dataArray[2] == string.Empty ? "0" : dataArray[2].Trim());
                // A repeated id throws here. The catch logs it, and OnConfLoaded is skipped.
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
