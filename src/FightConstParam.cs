/*
 * Loads the fight parameter table into the static dic and arr. Load empties both and hands the
 * table file and OnLoaded to ConfFact. OnLoaded decrypts each non-empty line, reads an id, a
 * number and a text, adds the row to both collections, then reports completion to ConfFact.
 * PostInitDic refills dic from arr and needs dic not to hold those ids yet.
 */
using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// 战斗全局参数表配置项
/// </summary>
[System.Serializable]
public class FightConstParam	
{
/// <summary>
/// id
/// </summary>	
public int id;
/// <summary>
/// 战斗参数
/// </summary>	
public double constparameter;
/// <summary>
/// 说明
/// </summary>	
public string explanation;
	//
	// end of auto generated fields
	//
	//按id索引配置项字典
	public static Dictionary<int, FightConstParam> dic = new Dictionary<int, FightConstParam>();

	//配置项列表
	public static List<FightConstParam> arr = new List<FightConstParam>();
	public static void Load()
	{
		dic.Clear();
		arr.Clear();
        // Clearing before the request matters because OnLoaded uses Dictionary.Add, which throws
        // on an id that is already present.
        ConfFact.ReqConf("FightConstParam.dk", OnLoaded);
	}

	public static void PostInitDic()
	{ 		
		foreach (FightConstParam c in arr)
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

                FightConstParam param = new FightConstParam();

                param.id = System.Convert.ToInt32(dataArray[0] == string.Empty ? "0" : dataArray[0].Trim());
                // InvariantCulture reads "0.5" as 0.5 whatever the device locale. An empty cell
                // becomes 0; other non-numeric text throws and is logged by the catch below.
                param.constparameter = System.Convert.ToDouble(dataArray[1] == string.Empty ? "0" : dataArray[1].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                param.explanation = dataArray[2];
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
