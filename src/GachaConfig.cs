/*
 * Loads the gacha machine table into the static dic and arr. Load empties both and gives ConfFact
 * the table file and OnLoaded as its callback. OnLoaded decrypts and parses each non-empty line
 * into a GachaConfig, which it adds to dic by id and to arr in order, then signals ConfFact.
 * PostInitDic refills dic from arr and needs dic not to hold those ids.
 */
using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// 扭蛋机配置
/// </summary>
[System.Serializable]
public class GachaConfig	
{
/// <summary>
/// id
/// </summary>	
public int id;
/// <summary>
/// 名字
/// </summary>	
public string name;
/// <summary>
/// 消费类型
/// </summary>	
public int costID;
/// <summary>
/// 单抽消费
/// </summary>	
public int costOneCount;
/// <summary>
/// 十抽消费
/// </summary>	
public int costTenCount;
/// <summary>
/// 免费次数
/// </summary>	
public int freeCount;
/// <summary>
/// 免费cd时间
/// </summary>	
public int freeCoolDown;
/// <summary>
/// VIP开放等级
/// </summary>	
public int[] vipLvRequired;
	//
	// end of auto generated fields
	//
	//按id索引配置项字典
	public static Dictionary<int, GachaConfig> dic = new Dictionary<int, GachaConfig>();

	//配置项列表
	public static List<GachaConfig> arr = new List<GachaConfig>();
	public static void Load()
	{
		dic.Clear();
		arr.Clear();
        ConfFact.ReqConf("GachaConfig.dk", OnLoaded);
	}

	public static void PostInitDic()
	{ 		
		foreach (GachaConfig c in arr)
		{
			dic.Add(c.id, c);
		}
	}

    /// <summary>
    /// Parsing stops at the first exception, which is logged. In that case ConfFact.OnConfLoaded is
    /// not called, and rows added earlier remain.
    /// </summary>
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

                // A column past the table's 13 columns, starting with "1", marks the row disabled.
                if (dataArray.Length > 13 && dataArray[13].StartsWith("1"))
                    continue;

                for (int iter = 0; iter < dataArray.Length; ++iter)
                {
                    dataArray[iter] = dataArray[iter].Replace("\\u2c", ",");
                }

                GachaConfig param = new GachaConfig();

                param.id = System.Convert.ToInt32(dataArray[0] == string.Empty ? "0" : dataArray[0].Trim());
                param.name = dataArray[1];
                // Cells 2 to 4 are integers. An empty cell reads as 0, and other non-numeric text
                // throws.
                param.costID = System.Convert.ToInt32(dataArray[2] == string.Empty ? "0" : dataArray[2].Trim());
                param.costOneCount = System.Convert.ToInt32(dataArray[3] == string.Empty ? "0" : dataArray[3].Trim());
                param.costTenCount = System.Convert.ToInt32(dataArray[4] == string.Empty ? "0" : dataArray[4].Trim());

                // Cells 5 to 9 are not read, and these fields come from cells 10 and 11. Inserting
                // or removing a table column would shift these fixed indices.
                param.freeCount = System.Convert.ToInt32(dataArray[10] == string.Empty ? "0" : dataArray[10].Trim());
                param.freeCoolDown = System.Convert.ToInt32(dataArray[11] == string.Empty ? "0" : dataArray[11].Trim());
                // Elements are split on the commas restored by the unescape step. E.g. "0,,3"
                // gives [0, 0, 3], and an empty cell gives an empty array.
                if(dataArray[12] == string.Empty)
                	splitArray = new string[0];
                else
                	splitArray = dataArray[12].Split(',');
                param.vipLvRequired = new int[splitArray.Length];
                for (int iter = 0; iter < splitArray.Length; ++iter)
                {
                	if(splitArray[iter] == string.Empty)
                    	continue;
                    param.vipLvRequired[iter] = System.Convert.ToInt32(splitArray[iter].Trim());
                }
                // A repeated id makes Dictionary.Add throw before the row is appended to arr.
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
